/*
 * Builds a fixed two-player async game in Awake and installs it as
 * GameLevelAsyncManager.m_AsyncGameData. Play starts on zone 0 with player index 0 and 25 starting
 * lives. Zone 0 holds towers in slots 22 to 25 and 15 sheep, zones 1 to 5 have -1 sheep and owner
 * and no towers, and zone 6 has owner ID 1 and 20 sheep.
 */
using UnityEngine;

// for now this is pretty simple
// just generate an AsyncGameData object, with at least 2x player data, populate zone data fully (index).
// easy - woot.
// used this to set up an async game that the enemyai could play whilst dev'ing...
public class AsyncTester : MonoBehaviour {

    void Awake() {


        AsyncGameData gameData = new AsyncGameData();
        gameData.m_GameID = "UnityEditorGame1";
        gameData.m_GameTurn = 0;
        gameData.m_CurrentZoneBeingPlayed = 0;
        gameData.m_CurrentPlayerIndex = 0;
        gameData.m_CurrentZoneBeingPlayedStartingLives = 25;

        AsyncPlayerData hostPlayer = new AsyncPlayerData { 
            m_Knights = 10,
        };
       
        AsyncPlayerData localPlayer = new AsyncPlayerData { 
            m_Knights = 10,
        };

        gameData.m_Players = new AsyncPlayerData[2] {
            hostPlayer, localPlayer
        };

        gameData.m_ZoneData = new AsyncZoneData[7];

        // Each layout has 117 slots, all set to -1 here to form the no-tower layout.
        int[] noTowerData = new int[117];

        for (int i = 0; i < noTowerData.Length; i++) {
            noTowerData[i] = -1;
        }

        // A separate array, because zones 1 to 6 all reference the single noTowerData array;
        // writing towers into that one would place them in every one of those zones.
        int[] playerTowerData = new int[117];

        for (int i = 0; i < playerTowerData.Length; i++) {
            playerTowerData[i] = -1;
        }

        // One key is reused, changing only the fields that differ: slot 22 gets a level-0 wall,
        // and slots 23, 24 and 25 get a catapult at levels 0, 1 and 2. Each key is packed to an
        // int at once, so later changes to the key don't affect earlier slots.
        TowerTypeAndLevel key = new TowerTypeAndLevel();

        key.m_SiegecraftTowerType = SiegecraftTowerType.Wall;
        key.m_UpgradeLevel = 0;
        playerTowerData[22] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(key);

        key.m_SiegecraftTowerType = SiegecraftTowerType.Catapult;
        playerTowerData[23] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(key);
        key.m_UpgradeLevel = 1;
        playerTowerData[24] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(key);
        key.m_UpgradeLevel = 2;
        playerTowerData[25] = AsyncGameData.GetTowerIntegerFromTowerTypeAndLevel(key);

        AsyncZoneData zoneDataWithTowers = new AsyncZoneData { m_NumSheep = 15, m_ZoneTowerData = playerTowerData, };


        // Zones 1 to 5 use -1 for both sheep and owner and share the empty layout.
        AsyncZoneData myZoneData1 = new AsyncZoneData {
            m_NumSheep = -1,
            m_OwnerID = -1,
            m_ZoneIndex = 1,
            m_ZoneTowerData = noTowerData,
        };

        AsyncZoneData myZoneData2 = new AsyncZoneData {
            m_NumSheep = -1,
            m_OwnerID = -1,
            m_ZoneIndex = 2,
            m_ZoneTowerData = noTowerData,
        };

        AsyncZoneData myZoneData3 = new AsyncZoneData {
            m_NumSheep = -1,
            m_OwnerID = -1,
            m_ZoneIndex = 3,
            m_ZoneTowerData = noTowerData,
        };

        AsyncZoneData myZoneData4 = new AsyncZoneData {
            m_NumSheep = -1,
            m_OwnerID = -1,
            m_ZoneIndex = 4,
            m_ZoneTowerData = noTowerData,
        };

        AsyncZoneData myZoneData5 = new AsyncZoneData {
            m_NumSheep = -1,
            m_OwnerID = -1,
            m_ZoneIndex = 5,
            m_ZoneTowerData = noTowerData,
        };

        // Owner ID 1 matches localPlayer's index in m_Players.
        AsyncZoneData localPlayerZoneData = new AsyncZoneData { m_NumSheep = 20, m_OwnerID = 1, m_ZoneIndex = 6, m_ZoneTowerData = noTowerData, };

        gameData.m_ZoneData = new AsyncZoneData[7] {
            zoneDataWithTowers, myZoneData1, myZoneData2, myZoneData3, myZoneData4, myZoneData5, localPlayerZoneData,
        };

        // we need to give this static reference so we can get to the "async sortof" level manager.
        GameLevelAsyncManager.m_AsyncGameData = gameData;
    }
}
