/*
 * Holds the state of one turn-based game between several players: a live array of players and one
 * of zones, two fixed-length histories of per-round snapshots, a list of eye-in-the-sky
 * placements, seven random bytes and a ranked flag. GameRound is derived from m_GameTurn and the
 * player count. The round lookups compare it with the round numbers stored in snapshots, and
 * return live data when asked for the current round. ResetGameDataForNextRound clears per-turn
 * flags, pushes a snapshot of players and zones into the post-processed history, then clears each
 * zone's chosen action. SaveToBytes writes the state field by field into one byte list and
 * encrypts it, and LoadFromBytes decrypts and reads the same layout back in the same order, so a
 * change to one must be mirrored in the other.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

[Serializable]
public class AsyncGameData
{
	/// <summary>
	/// Each hotseat name is saved as exactly this many bytes, padded with zero bytes. Longer names
	/// are cut off, and each char keeps only its low 8 bits.
	/// </summary>
	public const int MAX_HOTSEAT_NAME_LENGTH = 15;
	
	/// <summary>
	/// Knight counts and caps. GetMaxKnightsCapForPlayerForRound starts from BASE_KNIGHTS_CAP and
	/// adds one level bonus for each owned zone.
	/// </summary>
	public const int STARTING_KNIGHTS = 3;
	public const int BASE_KNIGHTS_CAP = 4;
	public const int KNIGHTS_CAP_LEVEL_1 = 4;
	public const int KNIGHTS_CAP_LEVEL_2 = 8;
	public const int KNIGHTS_CAP_LEVEL_3 = 12;
	
	/// <summary>
	/// Written as the first byte of every save. LoadFromBytes reads the per-zone tower count only
	/// when the saved version is 2 or higher, so older saves still load.
	/// </summary>
	private const int GAME_DATA_VERSION_NUMBER = 2;		// this is used for backwards compatibility as we add data to the async game
	
	/// <summary>
	/// These -1 defaults and m_LoadedSuccessfully are not part of the byte stream. Only
	/// LoadFromBytes changes m_LoadedSuccessfully.
	/// </summary>
	public int m_CurrentZoneBeingPlayed = -1;
	public int m_CurrentZoneBeingPlayedStartingLives = -1;
	public int m_ZoneControllerIfLost = -1;
	public bool m_LoadedSuccessfully = true;
	/// <summary>
	/// Not saved in the byte stream, yet it decides whether 15 name bytes per player are written
	/// and read. It must be set to the saving side's value before LoadFromBytes, or every later
	/// offset is misread.
	/// </summary>
	public bool m_GameIsHotseat;
	
	/// <summary>
	/// Saved with a one-byte length prefix and one byte per char, so only IDs up to 255 chars with
	/// 8-bit chars round-trip.
	/// </summary>
	public string m_GameID;
	/// <summary>
	/// These three are saved as single bytes, so a value such as a turn of 256 comes back as 0.
	/// </summary>
	public int m_CurrentPlayerIndex;
	public int m_GameTurn;
	public int m_NumRounds;
	
	/// <summary>
	/// These collections are kept in memory only; neither save nor load touches them.
	/// </summary>
	public Dictionary<int,int> m_ExtraKnightsAttacking = new Dictionary<int, int>();
	public Dictionary<int,int> m_ExtraCatapultsAttacking = new Dictionary<int, int>();
	public List<int> m_AllScoresForDefending = new List<int>();
	
	/// <summary>
	/// The seven random bytes are reached by index 0 to 6 through SetRandomValue and
	/// GetRandomValue, and are saved in that order.
	/// </summary>
	public byte m_RandomByte1;
	public byte m_RandomByte2;
	public byte m_RandomByte3;
	public byte m_RandomByte4;
	public byte m_RandomByte5;
	public byte m_RandomByte6;
	public byte m_RandomByte7;
	/// <summary>
	/// Stored as a byte so it fits the byte stream; GameIsRanked wraps it as a bool.
	/// </summary>
	public byte m_GameIsRanked;
	
	public AsyncGameData()
	{
	}
	
	public bool GameIsRanked
	{
		// Only a stored value of exactly 1 reads as ranked; any other byte, including one loaded
		// from a save, reads as false.
		get{ return m_GameIsRanked == 1; }
		set{ if(value){ m_GameIsRanked = 1; }else{ m_GameIsRanked = 0; } }
	}
	
	/// <summary>
	/// Out-of-range values are only warned about, not rejected.
	/// </summary>
	public void SetRandomValueInt(int a_Index, int a_Value)
	{
		if(a_Value < 0 || a_Value > 255)
		{
			Debug.LogWarning("Trying to set random value index ["+a_Index+"] outside of a byte range! Value = ["+a_Value+"].");
		}
		
		// The cast keeps the low 8 bits in an unchecked context, so 300 is stored as 44 and -1 as
		// 255.
		SetRandomValue(a_Index, (byte)a_Value);
	}
	
	/// <summary>
	/// Index 0 maps to m_RandomByte1 and so on up to index 6. Any other index logs a warning and
	/// changes nothing.
	/// </summary>
	public void SetRandomValue(int a_Index, byte a_Value)
	{
		switch(a_Index)
		{
		case 0:
			m_RandomByte1 = a_Value;
			break;
		case 1:
			m_RandomByte2 = a_Value;
			break;
		case 2:
			m_RandomByte3 = a_Value;
			break;
		case 3:
			m_RandomByte4 = a_Value;
			break;
		case 4:
			m_RandomByte5 = a_Value;
			break;
		case 5:
			m_RandomByte6 = a_Value;
			break;
		case 6:
			m_RandomByte7 = a_Value;
			break;
		default:
			Debug.LogWarning("Cannot set random value for index ["+a_Index+"] because it is out of range!");
			break;
		}
	}
	
	/// <summary>
	/// Returns the byte widened to int, so valid results are 0 to 255. This lets -1 mark a bad
	/// index.
	/// </summary>
	public int GetRandomValue(int a_Index)
	{
		switch(a_Index)
		{
		case 0:
			return m_RandomByte1;
		case 1:
			return m_RandomByte2;
		case 2:
			return m_RandomByte3;
		case 3:
			return m_RandomByte4;
		case 4:
			return m_RandomByte5;
		case 5:
			return m_RandomByte6;
		case 6:
			return m_RandomByte7;
		default:
			Debug.LogWarning("Cannot get random value for index ["+a_Index+"] because it is out of range!");
			break;
		}
		
		// Reached only from the default case.
		return -1;
	}
	
	// PlayerData
	public AsyncPlayerData[] m_Players;
	
	/// <summary>
	/// The current round number, used as the key for every history lookup and as the snapshot label
	/// in the Add...HistoryData methods.
	/// </summary>
	public int GameRound
	{
		get
		{
			int currentRound = 0;
			// Integer division of m_GameTurn by the player count, done by repeated subtraction.
			// With 3 players and turn 7 the loop sees 7 and 4, so the round is 2. A negative turn
			// gives 0, and m_Players must not be null.
			for(int i = m_GameTurn, iMax = m_Players.Length; i >= iMax; i -= iMax)
			{
				currentRound ++;
			}
			
			return currentRound;
		}
	}
	
	// ZoneData
	public AsyncZoneData[] m_ZoneData;
	
	/// <summary>
	/// Shared bounds check for the zone getters: a null array or an index outside it gives null
	/// instead of an exception.
	/// </summary>
	private AsyncZoneData GetZoneDataFromArray(int a_ZoneIndex, AsyncZoneData[] a_ZoneDataArray)
	{
		if(a_ZoneDataArray != null && a_ZoneIndex >= 0 && a_ZoneIndex < a_ZoneDataArray.Length)
		{
			return a_ZoneDataArray[a_ZoneIndex];
		}
		return null;
	}
	
	public AsyncZoneData GetLiveZoneData(int a_ZoneIndex)
	{
		return GetZoneDataFromArray(a_ZoneIndex, GetLiveZoneDataArray());
	}
	
	/// <summary>
	/// The previous round is GameRound - 1, the label AddPostProcessedHistoryData gives its
	/// snapshots.
	/// </summary>
	public AsyncZoneData GetPrevPostProcessedZoneData(int a_ZoneIndex)
	{
		return GetPostProcessedZoneDataForRound(a_ZoneIndex, GameRound-1);
	}
	
	/// <summary>
	/// Returns one zone as it stood after the given round was processed.
	/// </summary>
	public AsyncZoneData GetPostProcessedZoneDataForRound(int a_ZoneIndex, int a_Round)
	{
		// Rounds below -1 are raised to -1, the label a snapshot taken during round 0 carries.
		a_Round = Mathf.Max(a_Round, -1);
		
		// The current round has no snapshot yet, so the live zone is returned instead.
		if(a_Round == GameRound)
		{
			return GetLiveZoneData(a_ZoneIndex);
		}
		
		AsyncZoneData[] zoneData = GetPostProcessedZoneDataArrayForRound(a_Round);
		
		return GetZoneDataFromArray(a_ZoneIndex, zoneData);
	}
	
	public AsyncZoneData GetPrevPreProcessedZoneData(int a_ZoneIndex)
	{
		return GetPreProcessedZoneDataForRound(a_ZoneIndex, GameRound-1);
	}
	
	public AsyncZoneData GetPreProcessedZoneDataForRound(int a_ZoneIndex, int a_Round)
	{
		a_Round = Mathf.Max(a_Round, -1);
		
		if(a_Round == GameRound)
		{
			return GetLiveZoneData(a_ZoneIndex);
		}
		
		AsyncZoneData[] zoneData = GetPreProcessedZoneDataArrayForRound(a_Round);
		
		return GetZoneDataFromArray(a_ZoneIndex, zoneData);
	}
	
	/// <summary>
	/// Returns the live array itself, not a copy, so changes through it alter m_ZoneData.
	/// </summary>
	public AsyncZoneData[] GetLiveZoneDataArray()
	{
		return m_ZoneData;
	}
	
	public AsyncZoneData[] GetPrevPostProcessedZoneDataArray()
	{
		return GetPostProcessedZoneDataArrayForRound(GameRound-1);
	}
	
	/// <summary>
	/// Scans the post-processed history for a snapshot labelled with the round and returns its zone
	/// array. It returns null when the history is null or empty, or no entry matches.
	/// </summary>
	public AsyncZoneData[] GetPostProcessedZoneDataArrayForRound(int a_Round)
	{
		a_Round = Mathf.Max(a_Round, -1);
		
		if(m_PostProcessedHistoryData != null && m_PostProcessedHistoryData.Length > 0)
		{
			// The first match wins. The Add methods keep the newest snapshot at index 0, so if two
			// snapshots share a round label, the latest one is returned.
			for(int i = 0; i < m_PostProcessedHistoryData.Length; i ++)
			{
				if(m_PostProcessedHistoryData[i] != null && m_PostProcessedHistoryData[i].m_RoundNumber == a_Round)
				{
					return m_PostProcessedHistoryData[i].m_ZoneData;
				}
			}
		}
		
		return null;
	}
	
	public AsyncZoneData[] GetPrevPreProcessedZoneDataArray()
	{
		return GetPreProcessedZoneDataArrayForRound(GameRound-1);
	}
	
	/// <summary>
	/// Same search over the pre-processed history, whose snapshots hold zones but no players.
	/// </summary>
	public AsyncZoneData[] GetPreProcessedZoneDataArrayForRound(int a_Round)
	{
		a_Round = Mathf.Max(a_Round, -1);
		
		if(m_PreProcessedHistoryData != null && m_PreProcessedHistoryData.Length > 0)
		{
			for(int i = 0; i < m_PreProcessedHistoryData.Length; i ++)
			{
				if(m_PreProcessedHistoryData[i] != null && m_PreProcessedHistoryData[i].m_RoundNumber == a_Round)
				{
					return m_PreProcessedHistoryData[i].m_ZoneData;
				}
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Unpacks a tower value packed as type * 3 + (level - 1). For 7 the loop subtracts 3 twice,
	/// giving type 2 and level 2. Negative values, and values that would give a type of 16 or more,
	/// return type COUNT with level -1.
	/// </summary>
	public static TowerTypeAndLevel GetTowerTypeAndLevelFromInteger(int intValue)
	{
		TowerTypeAndLevel type = new TowerTypeAndLevel();
		
		type.m_SiegecraftTowerType = SiegecraftTowerType.COUNT;
		type.m_UpgradeLevel = -1;
		
		if(intValue >= 0)	// The value can be negative to indicate nothing has been built on the tower yet so we can not split up the values
		{
			int towerInt = 0;
			int towerUpgradeLevel = intValue;
			// After this loop towerUpgradeLevel is the remainder, 0 to 2, and towerInt is the
			// quotient.
			while(towerUpgradeLevel >= 3)
			{
				towerUpgradeLevel -= 3;
				towerInt++;
			}
			
			// Types 0 to 15 are accepted, so valid packed values run from 0 to 47.
			if(towerInt >= 16)
			{
				Debug.LogError("Error getting tower type from value ["+intValue+"]! Type = ["+towerInt+"] with level = ["+towerUpgradeLevel+"].");
			}
			else if(towerUpgradeLevel < 0 || towerUpgradeLevel >= 3)
			{
				Debug.LogError("Tower level is out of range! Value = ["+towerUpgradeLevel+"] from ["+intValue+"], with type ["+towerInt+"].");
			}
			else
			{
				type.m_SiegecraftTowerType = (SiegecraftTowerType)towerInt;
				// The stored level is zero-based; the returned level runs from 1 to 3.
				type.m_UpgradeLevel = towerUpgradeLevel + 1;
			}
		}
		
		return type;
	}
	
	/// <summary>
	/// Inverse of GetTowerTypeAndLevelFromInteger. COUNT or a type outside 0 to 15 gives -1 for an
	/// empty tower. A level outside 1 to 3 is clamped before packing, so type 2 at level 5 packs as
	/// 2*3 + 3 - 1 = 8.
	/// </summary>
	public static int GetTowerIntegerFromTowerTypeAndLevel(TowerTypeAndLevel towerTypeAndLevel)
	{
		if(towerTypeAndLevel.m_SiegecraftTowerType == SiegecraftTowerType.COUNT)
		{
			return -1;
		}
		
		// Sanity check
		if(towerTypeAndLevel.m_UpgradeLevel < 1)
		{
			Debug.LogWarning("Trying to set upgrade level of tower to ["+towerTypeAndLevel.m_UpgradeLevel+"] - resetting it to 0.");
			// The clamp writes back into the passed value.
			towerTypeAndLevel.m_UpgradeLevel = 1;
		}
		else if(towerTypeAndLevel.m_UpgradeLevel > 3)
		{
			Debug.LogWarning("Trying to set upgrade level of tower to ["+towerTypeAndLevel.m_UpgradeLevel+"] - resetting it to 3.");
			towerTypeAndLevel.m_UpgradeLevel = 3;
		}
		
		int towerInt = (int)towerTypeAndLevel.m_SiegecraftTowerType;
		if(towerInt < 0 || towerInt >= 16)
		{
			Debug.LogError("Unknown tower type! Int value = ["+towerInt+"] from value ["+towerTypeAndLevel.m_SiegecraftTowerType+"]! Setting to -1 for empty tower.");
			return -1;
		}
		
		// Type 2 at level 2 gives 6 + 2 - 1 = 7.
		return towerInt*3 + towerTypeAndLevel.m_UpgradeLevel - 1;
	}
	
	/// <summary>
	/// Uses the live zones and skips null entries; m_ZoneData itself must not be null.
	/// </summary>
	public List<AsyncZoneData> GetAllZoneDataOwnedByPlayer(int playerIndex)
	{
		List<AsyncZoneData> data = new List<AsyncZoneData>();
		
		foreach(AsyncZoneData zoneData in m_ZoneData)
		{
			if(zoneData != null && zoneData.m_OwnerID == playerIndex)
			{
				data.Add(zoneData);
			}
		}
		
		return data;
	}
	
	public List<AsyncZoneData> GetZoneDataNotDefendedForPlayer(int playerIndex)
	{
		return GetAllZoneDataForPlayer(playerIndex, false);
	}
	
	public List<AsyncZoneData> GetZoneDataDefendedForPlayer(int playerIndex)
	{
		return GetAllZoneDataForPlayer(playerIndex, true);
	}
	
	/// <summary>
	/// Live zones owned by the player whose m_HasBeenDefended flag equals the given value.
	/// </summary>
	public List<AsyncZoneData> GetAllZoneDataForPlayer(int playerIndex, bool defended)
	{
		List<AsyncZoneData> data = new List<AsyncZoneData>();
		
		foreach(AsyncZoneData zoneData in m_ZoneData)
		{
			if(zoneData != null && zoneData.m_OwnerID == playerIndex && zoneData.m_HasBeenDefended == defended)
			{
				data.Add(zoneData);
			}
		}
		
		return data;
	}
	
	/// <summary>
	/// Also true when the player owns no zones at all, because the not-defended list is then empty.
	/// </summary>
	public bool AllZoneDataDefendedForPlayer(int playerIndex)
	{
		List<AsyncZoneData> data = GetZoneDataNotDefendedForPlayer(playerIndex);
		
		// return true if there was nothing in the list - all have been defended
		return data.Count == 0;
	}
	
	/// <summary>
	/// Clears the per-turn flags on every live zone so each zone can be defended and shown again.
	/// Null slots are skipped.
	/// </summary>
	public void ResetGameDataForNextTurn()
	{
		foreach(AsyncZoneData zoneData in m_ZoneData)
		{
			if(zoneData != null)
			{
				zoneData.m_HasBeenDefended = false;
				zoneData.m_HasActionBeenDisplayed = false;
			}
		}
	}
	
	/// <summary>
	/// Pushes a zone-only snapshot, labelled GameRound - 1, to the front of the fixed-length
	/// pre-processed history. A null history is left alone.
	/// </summary>
	public void AddPreProcessedHistoryData()
	{
		if(m_PreProcessedHistoryData != null)
		{
			// The length never changes: [A, B, C] becomes [new, A, B], and the oldest entry drops
			// off the end. The array needs at least one slot, because index 0 is always written.
			AsyncHistoryData[] oldHistoryData = new AsyncHistoryData[m_PreProcessedHistoryData.Length];
			
			for(int i = 0; i < m_PreProcessedHistoryData.Length-1; i++)
			{
				oldHistoryData[i+1] = m_PreProcessedHistoryData[i];
			}
			
			AsyncHistoryData newHistoryData = new AsyncHistoryData();
			newHistoryData.m_RoundNumber = GameRound-1;
			// Each snapshot entry is a new AsyncZoneData built from the live zone, so later
			// changes to m_ZoneData do not replace the objects held in the history.
			newHistoryData.m_ZoneData = new AsyncZoneData[m_ZoneData.Length];
			for(int i = 0; i < newHistoryData.m_ZoneData.Length; i++)
			{
				newHistoryData.m_ZoneData[i] = new AsyncZoneData(m_ZoneData[i]);
			}
			
			oldHistoryData[0] = newHistoryData;
			
			m_PreProcessedHistoryData = oldHistoryData;
		}
	}
	
	/// <summary>
	/// Same front-insertion as the pre-processed history, but the snapshot also holds a player
	/// array. This is the only history the player lookups search.
	/// </summary>
	public void AddPostProcessedHistoryData()
	{
		// NOTE: this should always get round N - 1 (the previous round)
		if(m_PostProcessedHistoryData != null)
		{
			AsyncHistoryData[] oldHistoryData = new AsyncHistoryData[m_PostProcessedHistoryData.Length];
			
			for(int i = 0; i < m_PostProcessedHistoryData.Length-1; i++)
			{
				oldHistoryData[i+1] = m_PostProcessedHistoryData[i];
			}
			
			AsyncHistoryData newHistoryData = new AsyncHistoryData();
			// Labelled with the previous round, so GetPrev... lookups made during the next round
			// find it.
			newHistoryData.m_RoundNumber = GameRound-1;
			newHistoryData.m_Players = new AsyncPlayerData[m_Players.Length];
			for(int i = 0; i < newHistoryData.m_Players.Length; i++)
			{
				newHistoryData.m_Players[i] = new AsyncPlayerData(m_Players[i]);
			}
			newHistoryData.m_ZoneData = new AsyncZoneData[m_ZoneData.Length];
			for(int i = 0; i < newHistoryData.m_ZoneData.Length; i++)
			{
				newHistoryData.m_ZoneData[i] = new AsyncZoneData(m_ZoneData[i]);
			}
			
			oldHistoryData[0] = newHistoryData;
			
			m_PostProcessedHistoryData = oldHistoryData;
		}
	}
	
	/// <summary>
	/// Ends a round: flags are cleared first, the snapshot is taken next, and chosen actions are
	/// cleared last. The snapshot therefore still holds this round's actions; clearing them earlier
	/// would lose them from history.
	/// </summary>
	public void ResetGameDataForNextRound()
	{
		ResetGameDataForNextTurn();
		
		AddPostProcessedHistoryData();
		
		// Unlike ResetGameDataForNextTurn, this loop has no null check, so every zone and its
		// m_ChosenAction must be non-null here.
		foreach(AsyncZoneData zoneData in m_ZoneData)
		{
			zoneData.m_ChosenAction.m_Action = MultiplayerAction.None;
			zoneData.m_ChosenAction.m_RegionTarget = -1;
			zoneData.m_ChosenAction.ExtraByteIsEmpty = true;
		}
	}
	
	/// <summary>
	/// Returns -1 when the player array is null or the index is out of range.
	/// </summary>
	public int GetTotalKnightsForPlayer(int playerIndex)
	{
		if(m_Players != null && playerIndex >= 0 && playerIndex < m_Players.Length)
		{
			return m_Players[playerIndex].m_Knights;
		}
		
		return -1;
	}
	
	/// <summary>
	/// Total knights minus those committed to Attack actions. A player with 10 knights whose zones
	/// attack with 3 and 2 has 5 free. With a bad index the total is -1, so the result is negative.
	/// </summary>
	public int GetNumFreeKnightsForPlayer(int playerIndex)
	{
		return GetTotalKnightsForPlayer(playerIndex) - GetNumKnightsBeingUsedByPlayerInActions(playerIndex);
	}
	
	/// <summary>
	/// Sums NumKnights over the player's live zones whose chosen action is Attack; other actions
	/// commit no knights.
	/// </summary>
	public int GetNumKnightsBeingUsedByPlayerInActions(int playerIndex)
	{
		int knightsUsed = 0;
		
		List<AsyncZoneData> allZoneData = GetAllZoneDataOwnedByPlayer(playerIndex);
		foreach(AsyncZoneData zoneData in allZoneData)
		{
			// Zones with no chosen action are skipped.
			if(zoneData.m_ChosenAction != null && zoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
			{
				knightsUsed += zoneData.m_ChosenAction.NumKnights;
			}
		}
		
		return knightsUsed;
	}
	
	
	public int GetTotalCatapultsForPlayer(int playerIndex)
	{
		if(m_Players != null && playerIndex >= 0 && playerIndex < m_Players.Length)
		{
			return m_Players[playerIndex].m_NumCatapults;
		}
		
		return -1;
	}
	
	public int GetNumFreeCatapultsForPlayer(int playerIndex)
	{
		return GetTotalCatapultsForPlayer(playerIndex) - GetNumCatapultsBeingUsedByPlayerInActions(playerIndex);
	}
	
	public int GetNumCatapultsBeingUsedByPlayerInActions(int playerIndex)
	{
		int catapultsUsed = 0;
		
		List<AsyncZoneData> allZoneData = GetAllZoneDataOwnedByPlayer(playerIndex);
		foreach(AsyncZoneData zoneData in allZoneData)
		{
			if(zoneData.m_ChosenAction != null && zoneData.m_ChosenAction.m_Action == MultiplayerAction.Attack)
			{
				catapultsUsed += zoneData.m_ChosenAction.NumCatapults;
			}
		}
		
		return catapultsUsed;
	}
	
	/// <summary>
	/// Returns the round the player was defeated in, or -1 for an index out of range. m_Players
	/// must not be null.
	/// </summary>
	public int GetRoundPlayerDefeatedIn(int a_PlayerIndex)
	{
		if(a_PlayerIndex >= 0 && a_PlayerIndex < m_Players.Length)
		{
			return m_Players[a_PlayerIndex].m_DefeatedInRound;
		}
		
		return -1;
	}
	
	public bool GetPlayerHasBeenDefeated(int a_PlayerIndex)
	{
		// A loaded -1 byte is mapped back to -1, so any round of 0 or more means defeated.
		return GetRoundPlayerDefeatedIn(a_PlayerIndex) >= 0;
	}
	
	public int GetMaxKnightsCapForPlayer(int a_PlayerIndex)
	{
		return GetMaxKnightsCapForPlayerForRound(a_PlayerIndex, GameRound);
	}
	
	/// <summary>
	/// The cap is BASE_KNIGHTS_CAP plus a bonus for each zone the player owned after the given
	/// round, by that zone's barracks capacity level. Levels 1 and 3 give 4 + 4 + 12 = 20. Levels
	/// other than 1 to 3 add nothing.
	/// </summary>
	public int GetMaxKnightsCapForPlayerForRound(int a_PlayerIndex, int a_RoundNum)
	{
		// Same lower bound of -1 as the history lookups.
		a_RoundNum = Mathf.Max(a_RoundNum, -1);
		
		int maxKnightsCap = BASE_KNIGHTS_CAP;
		
		List<AsyncZoneData> allZoneData = new List<AsyncZoneData>();
		AsyncZoneData[] zoneData = GetPostProcessedZoneDataArrayForRound(a_RoundNum);
		// Live zones are used only for the current round, which has no post-processed snapshot.
		// Any other round with no snapshot counts no zones and yields the base cap.
		if(zoneData == null && a_RoundNum == GameRound)
		{
			zoneData = GetLiveZoneDataArray();
		}
		// The empty fallback lets a missing array fall through to the base cap without a null
		// check in the loop.
		foreach(AsyncZoneData data in zoneData ?? new AsyncZoneData[0])
		{
			if(data != null && data.m_OwnerID == a_PlayerIndex)
			{
				allZoneData.Add(data);
			}
		}
		
		foreach(AsyncZoneData ownedZoneData in allZoneData)
		{
			if(ownedZoneData != null)
			{
				if(ownedZoneData.BarracksCapacityUpgradeInt == 1)
				{
					maxKnightsCap += KNIGHTS_CAP_LEVEL_1;
				}
				else if(ownedZoneData.BarracksCapacityUpgradeInt == 2)
				{
					maxKnightsCap += KNIGHTS_CAP_LEVEL_2;
				}
				else if(ownedZoneData.BarracksCapacityUpgradeInt == 3)
				{
					maxKnightsCap += KNIGHTS_CAP_LEVEL_3;
				}
			}
		}
		
		return maxKnightsCap;
	}
	
	/// <summary>
	/// Returns the highest barracks strength level among zones the player owned in the previous
	/// round's post-processed snapshot, or 0 if there is no such snapshot. Changes to live zones
	/// this round therefore do not affect the result.
	/// </summary>
	public int GetKnightsStrengthForPlayer(int a_PlayerIndex)
	{
		int highestStrengthFound = 0;
		
		List<AsyncZoneData> allZoneData = new List<AsyncZoneData>();
		AsyncZoneData[] zoneData = GetPostProcessedZoneDataArrayForRound(GameRound-1);
		if(zoneData != null)
		{
			foreach(AsyncZoneData data in zoneData)
			{
				if(data != null && data.m_OwnerID == a_PlayerIndex)
				{
					allZoneData.Add(data);
				}
			}
		}
		
		// Only the maximum counts; several strong barracks do not stack.
		foreach(AsyncZoneData ownedZoneData in allZoneData)
		{
			if(ownedZoneData.BarracksStrengthUpgradeInt > highestStrengthFound)
			{
				highestStrengthFound = ownedZoneData.BarracksStrengthUpgradeInt;
			}
		}
		
		return highestStrengthFound;
	}
	
	// Player data
	private AsyncPlayerData GetPlayerDataFromArray(int a_PlayerIndex, AsyncPlayerData[] a_PlayerDataArray)
	{
		if(a_PlayerDataArray != null && a_PlayerIndex >= 0 && a_PlayerIndex < a_PlayerDataArray.Length)
		{
			return a_PlayerDataArray[a_PlayerIndex];
		}
		return null;
	}
	
	public AsyncPlayerData GetPlayerData(int a_PlayerIndex)
	{
		return GetPlayerDataFromArray(a_PlayerIndex, GetPlayerDataArray());
	}
	
	public AsyncPlayerData GetPrevPlayerData(int a_PlayerIndex)
	{
		return GetPlayerDataForRound(a_PlayerIndex, GameRound-1);
	}
	
	/// <summary>
	/// Like GetPostProcessedZoneDataForRound: the current round returns the live player, otherwise
	/// the post-processed snapshot for that round is searched, and null is returned if none
	/// matches.
	/// </summary>
	public AsyncPlayerData GetPlayerDataForRound(int a_PlayerIndex, int a_Round)
	{
		a_Round = Mathf.Max(a_Round, -1);
		
		// The current round has no snapshot, so the live player is returned.
		if(a_Round == GameRound)
		{
			return GetPlayerData(a_PlayerIndex);
		}
		
		AsyncPlayerData[] playerData = GetPlayerDataArrayForRound(a_Round);
		
		return GetPlayerDataFromArray(a_PlayerIndex, playerData);
	}
	
	public AsyncPlayerData[] GetPlayerDataArray()
	{
		return m_Players;
	}
	
	public AsyncPlayerData[] GetPrevPlayerDataArray()
	{
		return GetPlayerDataArrayForRound(GameRound-1);
	}
	
	/// <summary>
	/// Only post-processed snapshots carry players, so the pre-processed history is not searched.
	/// </summary>
	public AsyncPlayerData[] GetPlayerDataArrayForRound(int a_Round)
	{
		a_Round = Mathf.Max(a_Round, -1);
		
		if(m_PostProcessedHistoryData != null && m_PostProcessedHistoryData.Length > 0)
		{
			for(int i = 0; i < m_PostProcessedHistoryData.Length; i ++)
			{
				if(m_PostProcessedHistoryData[i] != null && m_PostProcessedHistoryData[i].m_RoundNumber == a_Round)
				{
					return m_PostProcessedHistoryData[i].m_Players;
				}
			}
		}
		
		return null;
	}
	
	// History data
	public AsyncHistoryData[] m_PostProcessedHistoryData;
	/// <summary>
	/// Both histories are fixed-length arrays, newest first, with possibly null slots. Their
	/// lengths come from loading or from code outside this class.
	/// </summary>
	public AsyncHistoryData[] m_PreProcessedHistoryData;
	
	// Eye In The Sky Data
	public List<AsyncEyeInTheSkyData> m_EyeInTheSkyData;
	
	// Showing variables
	public bool m_FinishedShowingDefense = false;
	/// <summary>
	/// These display flags are kept in memory only and are not saved.
	/// </summary>
	public bool m_StartedShowingActions = false;
	public bool m_FinishedShowingActions = false;
	public bool m_StartedDefense = false;
	public string m_ZoneNameBeingPlayed;
	public bool m_IsViewingEyeInTheSky;
	public bool m_HasShownGameOverActions;
	
	/// <summary>
	/// True when the player has an eye-in-the-sky entry for the region.
	/// </summary>
	public bool EyeInTheSkyIsInRegion(int a_PlayerID, int a_RegionID)
	{
		return EyeInTheSkySentToRegionRound(a_PlayerID, a_RegionID) >= 0;
	}
	
	/// <summary>
	/// Returns the starting round of the first entry matching both player and region, or -1. The
	/// list must not be null.
	/// </summary>
	public int EyeInTheSkySentToRegionRound(int a_PlayerID, int a_RegionID)
	{
		foreach(AsyncEyeInTheSkyData data in m_EyeInTheSkyData)
		{
			if(data.m_OwnerID == a_PlayerID && data.m_RegionID == a_RegionID)
			{
				return data.m_StartingRound;
			}
		}
		
		return -1;
	}
	
	
	
	/// <summary>
	/// Builds a flat byte layout and encrypts it. LoadFromBytes reads the same fields in the same
	/// order, so fields must be added or reordered in both together. On any exception it logs and
	/// returns an empty array.
	/// </summary>
	public byte[] SaveToBytes()
	{
		try
		{
			// Most values are narrowed to one byte, so counts and IDs above 255 wrap, and -1 is
			// written as 0xFF for the loader to map back.
			List<byte> byteList = new List<byte>();
			
			// Version Number
			byteList.Add( (byte)GAME_DATA_VERSION_NUMBER );
			
			// Game ID
			byteList.Add( (byte)(m_GameID.Length) );
			// One byte per char, after the length byte.
			for(int i = 0; i < m_GameID.Length; i ++)
			{
				byteList.Add( (byte)(m_GameID[i]) );
			}
			
			// Game Stuff
			byteList.Add( (byte)m_GameTurn );
			// Turn, current player and round count follow, one byte each, then the seven random
			// bytes and the ranked byte.
			byteList.Add( (byte)m_CurrentPlayerIndex );
			byteList.Add( (byte)m_NumRounds );
			
			// Random Bytes
			byteList.Add( m_RandomByte1 );
			byteList.Add( m_RandomByte2 );
			byteList.Add( m_RandomByte3 );
			byteList.Add( m_RandomByte4 );
			byteList.Add( m_RandomByte5 );
			byteList.Add( m_RandomByte6 );
			byteList.Add( m_RandomByte7 );
			byteList.Add( m_GameIsRanked );
			
			// Players
			byteList.Add( (byte)m_Players.Length );
			// Per player: knights, score (4 bytes), catapults, eye-in-the-sky count, defeated
			// round, global rating, game-specific rating, and in hotseat games a fixed-length
			// name.
			foreach(AsyncPlayerData playerData in m_Players)
			{
				// Knights are clamped to 0 or more, so a negative count is saved as 0; the loader
				// has no -1 mapping for this field.
				byteList.Add( (byte)(Mathf.Max(0, playerData.m_Knights)) );
				
				// BitConverter uses the machine's byte order, and the loader reads with the same
				// class, so both sides must share endianness.
				byte[] byteArr = BitConverter.GetBytes(playerData.m_Score);
				for(int i = 0; i < byteArr.Length; i ++)
				{
					byteList.Add( byteArr[i] );
				}
				
				byteList.Add( (byte)playerData.m_NumCatapults );
				byteList.Add( (byte)playerData.m_NumEyeInTheSky );
				// A -1 for "not defeated" becomes 0xFF here.
				byteList.Add( (byte)(playerData.m_DefeatedInRound) );
				
				// The loader reads each rating back as an 8-byte value.
				byteArr = BitConverter.GetBytes(playerData.m_GlobalRating);
				for(int i = 0; i < byteArr.Length; i ++)
				{
					byteList.Add( byteArr[i] );
				}
				
				byteArr = BitConverter.GetBytes(playerData.m_GameSpecificRating);
				for(int i = 0; i < byteArr.Length; i ++)
				{
					byteList.Add( byteArr[i] );
				}
				
				if(m_GameIsHotseat)
				{
					Debug.Log("This is a hotseat game - saving player names...");
					
					// Always exactly MAX_HOTSEAT_NAME_LENGTH bytes, padded with zero bytes, so the
					// loader can skip a fixed width.
					for(int i = 0; i < MAX_HOTSEAT_NAME_LENGTH; i ++)
					{
						char nextChar = (char)0;
						if(playerData.m_HotSeatPlayerName != null && playerData.m_HotSeatPlayerName.Length > i)
						{
							nextChar = playerData.m_HotSeatPlayerName[i];
						}
						
						byteList.Add((byte)nextChar);
					}
				}
			}
			
			// ZoneData
			byteList.Add( (byte)m_ZoneData.Length );
			// Per zone: owner, sheep, spawn wave, three upgrade bytes, gold (4 bytes), tower
			// count, wall resources, the chosen action's action, target and extra byte, six
			// selected towers, then the tower data block. Every zone and its m_ChosenAction must
			// be non-null.
			foreach(AsyncZoneData zoneData in m_ZoneData)
			{
				byteList.Add( (byte)zoneData.m_OwnerID );
				byteList.Add( (byte)zoneData.m_NumSheep );
				byteList.Add( (byte)zoneData.m_CurrentSpawnWave );
				byteList.Add( zoneData.m_BarracksUpgradeByte );
				byteList.Add( zoneData.m_GoldMineUpgradeByte );
				byteList.Add( zoneData.m_SheepFarmUpgradeByte );
				
				byte[] byteArr = BitConverter.GetBytes(zoneData.m_NumGold);
				for(int i = 0; i < byteArr.Length; i ++)
				{
					byteList.Add( byteArr[i] );
				}
				
				byteList.Add( zoneData.m_NumTowers );
				
				byteList.Add( (byte)zoneData.m_NumWallResources );
				
				byteList.Add( (byte)zoneData.m_ChosenAction.m_Action );
				byteList.Add( (byte)zoneData.m_ChosenAction.m_RegionTarget );
				byteList.Add( (byte)zoneData.m_ChosenAction.m_ExtraByte );
				
				byteList.Add( (byte)zoneData.m_SelectedTower1 );
				byteList.Add( (byte)zoneData.m_SelectedTower2 );
				byteList.Add( (byte)zoneData.m_SelectedTower3 );
				byteList.Add( (byte)zoneData.m_SelectedTower4 );
				byteList.Add( (byte)zoneData.m_SelectedTower5 );
				byteList.Add( (byte)zoneData.m_SelectedTower6 );
				
				// The tower data block is a 4-byte length followed by one byte per entry. A null
				// array is marked by length -1, which the loader turns back into null.
				if(zoneData.m_ZoneTowerData == null)
				{
					byte[] lengthBytes = BitConverter.GetBytes(-1);
					for(int i = 0; i < lengthBytes.Length; i ++)
					{
						byteList.Add( (byte)lengthBytes[i] );
					}
				}
				else
				{
					// Entries are narrowed to bytes, so only values from -1 to 254 round-trip; the
					// loader maps 0xFF back to -1.
					int zoneTowerDataLength = zoneData.m_ZoneTowerData.Length;
					
					byte[] lengthBytes = BitConverter.GetBytes(zoneTowerDataLength);
					for(int i = 0; i < lengthBytes.Length; i ++)
					{
						byteList.Add( (byte)lengthBytes[i] );
					}
					
					for(int i = 0; i < zoneTowerDataLength; i ++)
					{
						byteList.Add( (byte)zoneData.m_ZoneTowerData[i] );
					}
				}
			}
			
			// History Data
			byteList.Add( (byte)m_PostProcessedHistoryData.Length );
			// Post-processed snapshots: after the count byte, each entry is either 0xFF for an
			// empty slot, or a player block, a zone block and a round byte.
			foreach(AsyncHistoryData historyData in m_PostProcessedHistoryData)
			{
				if(historyData == null)
				{
					int id = -1;
					// An empty slot is written as the single byte 0xFF in place of the player
					// count.
					byteList.Add( (byte)id );
					continue;
				}
				// Snapshot players keep only knights, score, catapults and eye-in-the-sky count.
				byteList.Add( (byte)historyData.m_Players.Length );
				foreach(AsyncPlayerData playerData in historyData.m_Players)
				{
					byteList.Add( (byte)(Mathf.Max(0, playerData.m_Knights)) );
					
					byte[] byteArr = BitConverter.GetBytes(playerData.m_Score);
					for(int i = 0; i < byteArr.Length; i ++)
					{
						byteList.Add( byteArr[i] );
					}
					
					byteList.Add( (byte)playerData.m_NumCatapults );
					byteList.Add( (byte)playerData.m_NumEyeInTheSky );
				}
				
				// Snapshot zones keep a reduced field set: no wall resources, selected towers or
				// tower data.
				byteList.Add( (byte)historyData.m_ZoneData.Length );
				foreach(AsyncZoneData zoneData in historyData.m_ZoneData)
				{
					byteList.Add( (byte)zoneData.m_OwnerID );
					byteList.Add( (byte)zoneData.m_NumSheep );
					byteList.Add( (byte)zoneData.m_CurrentSpawnWave );
					byteList.Add( zoneData.m_BarracksUpgradeByte );
					byteList.Add( zoneData.m_GoldMineUpgradeByte );
					byteList.Add( zoneData.m_SheepFarmUpgradeByte );
					
					byte[] byteArr = BitConverter.GetBytes(zoneData.m_NumGold);
					for(int i = 0; i < byteArr.Length; i ++)
					{
						byteList.Add( byteArr[i] );
					}
					
					byteList.Add( zoneData.m_NumTowers );
					
					byteList.Add( (byte)zoneData.m_ChosenAction.m_Action );
					byteList.Add( (byte)zoneData.m_ChosenAction.m_RegionTarget );
					byteList.Add( (byte)zoneData.m_ChosenAction.m_ExtraByte );
				}
				
				// A round label of -1 is written as 0xFF.
				byteList.Add( (byte)historyData.m_RoundNumber );
			}
			
			// Pre-processed snapshots use the same 0xFF marker for empty slots, and store only
			// owner, sheep, gold and tower count per zone, then the round byte.
			byteList.Add( (byte)m_PreProcessedHistoryData.Length );
			foreach(AsyncHistoryData historyData in m_PreProcessedHistoryData)
			{
				if(historyData == null)
				{
					int id = -1;
					byteList.Add( (byte)id );
					continue;
				}
				byteList.Add( (byte)historyData.m_ZoneData.Length );
				foreach(AsyncZoneData zoneData in historyData.m_ZoneData)
				{
					byteList.Add( (byte)zoneData.m_OwnerID );
					byteList.Add( (byte)zoneData.m_NumSheep );
					
					byte[] byteArr = BitConverter.GetBytes(zoneData.m_NumGold);
					for(int i = 0; i < byteArr.Length; i ++)
					{
						byteList.Add( byteArr[i] );
					}
					
					byteList.Add( (byte)zoneData.m_NumTowers );
				}
				
				byteList.Add( (byte)historyData.m_RoundNumber );
			}
			
			// Eye in the sky data
			byteList.Add( (byte)(m_EyeInTheSkyData.Count) );
			// Each entry is owner, region and starting round, one byte each.
			for(int i = 0; i < m_EyeInTheSkyData.Count; i ++)
			{
				byteList.Add( (byte)(m_EyeInTheSkyData[i].m_OwnerID) );
				byteList.Add( (byte)(m_EyeInTheSkyData[i].m_RegionID) );
				byteList.Add( (byte)(m_EyeInTheSkyData[i].m_StartingRound) );
			}
			
			Debug.Log("Saved all async game data in a total of "+byteList.Count+" bytes!");
			byte[] rawBytes = byteList.ToArray();
			
			// Only the encrypted bytes are returned.
			byte[] encryptedBytes = ByteEncryption.Encrypt(rawBytes);
			
			Debug.Log("Just encrypted the async game data! Was ["+rawBytes.Length+"] bytes, now ["+encryptedBytes.Length+"] bytes!");
			
			return encryptedBytes;
		}
		catch(Exception err)
		{
			// Callers get an empty array rather than an exception, for example when a history
			// array or m_GameID is null.
			Debug.LogError("Exception caught when trying to save all bytes for this async Game! Exception:\n"+err.ToString());
			return new byte[0];
		}
	}
	
	/// <summary>
	/// Decrypts and reads the SaveToBytes layout in order, using one running index. Any exception,
	/// such as reading past the end, is caught and sets m_LoadedSuccessfully to false. Fields
	/// assigned before the failure keep their new values.
	/// </summary>
	public void LoadFromBytes(byte[] a_RawBytes, bool a_Debug = true)
	{
		try
		{
			// Every read below is from the decrypted bytes.
			byte[] newBytes = ByteEncryption.Decrypt(a_RawBytes);
			
			if(a_Debug)
			{
				Debug.Log("Just decrypted the async game data! Was ["+a_RawBytes.Length+"] bytes, now ["+newBytes.Length+"] bytes!");
			}
			
			// The byte value of cast -1 (byte)(-1)
			int neg1Byte = 0xFF;
			
			// Logs the still-encrypted input as base64, so the logged text can be fed back to this
			// method unchanged. It is computed even when a_Debug is false.
			string base64StringForInspectorInputField = Convert.ToBase64String(a_RawBytes);
			if(a_Debug)
			{
				Debug.Log("### !!! Game loaded from bytes and converted to string - enter all data below this line into the editor field to load this game on next run! ###\n"+base64StringForInspectorInputField);
			}
			
			// Advanced after every read; each block must consume exactly the bytes SaveToBytes
			// wrote, or every later field shifts.
			int currentArrayIndex = 0;
			// Only used below to decide whether the tower count byte is present.
			byte gameDataVersionNumber = newBytes[currentArrayIndex++];
			Debug.Log("This game was saved with version number ["+gameDataVersionNumber+"].");
			
			// The ID is rebuilt one byte per char.
			int gameIDLength = newBytes[currentArrayIndex++];
			m_GameID = "";
			for(int i = 0; i < gameIDLength; i ++)
			{
				char nextChar = (char)newBytes[currentArrayIndex++];
				m_GameID += nextChar;
			}
			
			// These come back as 0 to 255 with no -1 mapping.
			m_GameTurn = newBytes[currentArrayIndex++];
			m_CurrentPlayerIndex = newBytes[currentArrayIndex++];
			m_NumRounds = newBytes[currentArrayIndex++];
			
			m_RandomByte1 = newBytes[currentArrayIndex++];
			m_RandomByte2 = newBytes[currentArrayIndex++];
			m_RandomByte3 = newBytes[currentArrayIndex++];
			m_RandomByte4 = newBytes[currentArrayIndex++];
			m_RandomByte5 = newBytes[currentArrayIndex++];
			m_RandomByte6 = newBytes[currentArrayIndex++];
			m_RandomByte7 = newBytes[currentArrayIndex++];
			m_GameIsRanked = newBytes[currentArrayIndex++];
			
			int numPlayers = newBytes[currentArrayIndex++];
			m_Players = new AsyncPlayerData[numPlayers];
			for(int i = 0; i < numPlayers; i ++)
			{
				AsyncPlayerData newData = new AsyncPlayerData();
				// Knights were clamped to 0 or more when saved, so no -1 mapping is needed.
				newData.m_Knights = newBytes[currentArrayIndex++];
				
				// The 4-byte score is read at the current index, which is then advanced by hand.
				newData.m_Score = BitConverter.ToInt32(newBytes, currentArrayIndex);
				currentArrayIndex += 4;
				
				newData.m_NumCatapults = newBytes[currentArrayIndex++];
				newData.m_NumEyeInTheSky = newBytes[currentArrayIndex++];
				// A saved -1 arrives as 255 and is mapped back so GetPlayerHasBeenDefeated reads
				// it correctly.
				newData.m_DefeatedInRound = newBytes[currentArrayIndex++];
				if(newData.m_DefeatedInRound == neg1Byte)
				{
					newData.m_DefeatedInRound = -1;
				}
				
				// Two 8-byte ratings follow, matching what the save wrote.
				newData.m_GlobalRating = BitConverter.ToInt64(newBytes, currentArrayIndex);
				currentArrayIndex += 8;
				
				newData.m_GameSpecificRating = BitConverter.ToInt64(newBytes, currentArrayIndex);
				currentArrayIndex += 8;
				
				// Depends on m_GameIsHotseat being set before the call, since the flag itself is
				// not stored.
				if(m_GameIsHotseat)
				{
					if(a_Debug)
					{
						Debug.Log("This is a hotseat game - loading player names...");
					}
					
					// Read each player name
					List<char> charList = new List<char>();
					
					// Always consumes the full fixed width.
					for(int j = 0; j < MAX_HOTSEAT_NAME_LENGTH; j ++)
					{
						char ch = (char)newBytes[currentArrayIndex++];
						// Zero bytes are dropped wherever they appear, not only as trailing
						// padding.
						if(ch != (char)0)
						{
							charList.Add(ch);
						}
					}
					
					newData.m_HotSeatPlayerName = new string(charList.ToArray());
				}
				
				m_Players[i] = newData;
			}
			
			// Rebuilds the live zone array in saved order.
			int numZoneData = newBytes[currentArrayIndex++];
			m_ZoneData = new AsyncZoneData[numZoneData];
			for(int i = 0; i < numZoneData; i ++)
			{
				// The fields of m_ChosenAction are assigned directly below, so the new zone must
				// already hold a non-null action.
				AsyncZoneData newData = new AsyncZoneData();
				// The zone index is not stored and is taken from the zone's position in the array.
				newData.m_ZoneIndex = i;
				
				newData.m_OwnerID = newBytes[currentArrayIndex++];
				if(newData.m_OwnerID == neg1Byte)
				{
					newData.m_OwnerID = -1;
				}
				
				newData.m_NumSheep = newBytes[currentArrayIndex++];
				if(newData.m_NumSheep == neg1Byte)
				{
					newData.m_NumSheep = -1;
				}
				
				newData.m_CurrentSpawnWave = newBytes[currentArrayIndex++];
				if(newData.m_CurrentSpawnWave == neg1Byte)
				{
					newData.m_CurrentSpawnWave = -1;
				}
				
				newData.m_BarracksUpgradeByte = newBytes[currentArrayIndex++];
				newData.m_GoldMineUpgradeByte = newBytes[currentArrayIndex++];
				newData.m_SheepFarmUpgradeByte = newBytes[currentArrayIndex++];
				
				newData.m_NumGold = BitConverter.ToInt32(newBytes, currentArrayIndex);
				currentArrayIndex += 4;
				
				// Version 1 saves have no tower count byte, so reading it there would shift every
				// later field by one.
				if(gameDataVersionNumber >= 2)
				{
					newData.m_NumTowers = newBytes[currentArrayIndex++];
				}
				
				// Read for every version and mapped from 0xFF to -1.
				newData.m_NumWallResources = newBytes[currentArrayIndex++];
				if(newData.m_NumWallResources == neg1Byte)
				{
					newData.m_NumWallResources = -1;
				}
				
				// Action and extra byte are taken as 0 to 255 without a -1 mapping; the region
				// target gets one.
				int actionInt = newBytes[currentArrayIndex++];
				newData.m_ChosenAction.m_Action = (MultiplayerAction)actionInt;
				
				newData.m_ChosenAction.m_RegionTarget = newBytes[currentArrayIndex++];
				if(newData.m_ChosenAction.m_RegionTarget == neg1Byte)
				{
					newData.m_ChosenAction.m_RegionTarget = -1;
				}
				
				newData.m_ChosenAction.m_ExtraByte = newBytes[currentArrayIndex++];
				
				newData.m_SelectedTower1 = newBytes[currentArrayIndex++];
				newData.m_SelectedTower2 = newBytes[currentArrayIndex++];
				newData.m_SelectedTower3 = newBytes[currentArrayIndex++];
				newData.m_SelectedTower4 = newBytes[currentArrayIndex++];
				newData.m_SelectedTower5 = newBytes[currentArrayIndex++];
				newData.m_SelectedTower6 = newBytes[currentArrayIndex++];
				
				if(newData.m_SelectedTower1 == neg1Byte)
				{
					newData.m_SelectedTower1 = -1;
				}
				if(newData.m_SelectedTower2 == neg1Byte)
				{
					newData.m_SelectedTower2 = -1;
				}
				if(newData.m_SelectedTower3 == neg1Byte)
				{
					newData.m_SelectedTower3 = -1;
				}
				if(newData.m_SelectedTower4 == neg1Byte)
				{
					newData.m_SelectedTower4 = -1;
				}
				if(newData.m_SelectedTower5 == neg1Byte)
				{
					newData.m_SelectedTower5 = -1;
				}
				if(newData.m_SelectedTower6 == neg1Byte)
				{
					newData.m_SelectedTower6 = -1;
				}
				
				// A length of -1 means the zone had no tower data and leaves the array null.
				int zoneTowerDataLength = BitConverter.ToInt32(newBytes, currentArrayIndex);
				currentArrayIndex += 4;
				
				if(zoneTowerDataLength == -1)
				{
					newData.m_ZoneTowerData = null;
				}
				else
				{
					// A negative length other than -1, or one longer than the bytes left, throws.
					// The catch below then marks the load as failed before any array is allocated.
					if(zoneTowerDataLength < 0 || zoneTowerDataLength > newBytes.Length - currentArrayIndex)
					{
						throw new FormatException("Zone tower data length ["+zoneTowerDataLength+"] does not fit in the remaining ["+(newBytes.Length - currentArrayIndex)+"] bytes.");
					}
					
					newData.m_ZoneTowerData = new int[zoneTowerDataLength];
					for(int j = 0; j < zoneTowerDataLength; j ++)
					{
						newData.m_ZoneTowerData[j] = newBytes[currentArrayIndex++];
						if(newData.m_ZoneTowerData[j] == neg1Byte)
						{
							newData.m_ZoneTowerData[j] = -1;
						}
					}
				}
				
				m_ZoneData[i] = newData;
			}
			
			// Rebuilds the post-processed history, keeping the saved slot count.
			int numPostProcessedHistoryData = newBytes[currentArrayIndex++];
			m_PostProcessedHistoryData = new AsyncHistoryData[numPostProcessedHistoryData];
			for(int i = 0; i < numPostProcessedHistoryData; i ++)
			{
				// This byte is either the snapshot's player count or the 0xFF empty-slot marker.
				int numPlayersInHistoryData = newBytes[currentArrayIndex++];
				AsyncHistoryData historyData = null;
				// An empty slot is skipped and keeps the array's default null.
				if(numPlayersInHistoryData == neg1Byte)
				{
					continue;
				}
				else
				{
					// Snapshot players get only the four saved fields; the rest keep constructor
					// defaults.
					historyData = new AsyncHistoryData();
					historyData.m_Players = new AsyncPlayerData[numPlayersInHistoryData];
					for(int j = 0; j < numPlayersInHistoryData; j ++)
					{
						AsyncPlayerData playerData = new AsyncPlayerData();
						playerData.m_Knights = newBytes[currentArrayIndex++];
						
						playerData.m_Score = BitConverter.ToInt32(newBytes, currentArrayIndex);
						currentArrayIndex += 4;
						
						playerData.m_NumCatapults = newBytes[currentArrayIndex++];
						playerData.m_NumEyeInTheSky = newBytes[currentArrayIndex++];
						
						historyData.m_Players[j] = playerData;
					}
					
					// Snapshot zones read the reduced field set written by the save, and their
					// index comes from position.
					int numZoneDataInHistoryData = newBytes[currentArrayIndex++];
					historyData.m_ZoneData = new AsyncZoneData[numZoneDataInHistoryData];
					for(int j = 0; j < numZoneDataInHistoryData; j ++)
					{
						AsyncZoneData newData = new AsyncZoneData();
						newData.m_ZoneIndex = j;
						
						newData.m_OwnerID = newBytes[currentArrayIndex++];
						if(newData.m_OwnerID == neg1Byte)
						{
							newData.m_OwnerID = -1;
						}
						
						newData.m_NumSheep = newBytes[currentArrayIndex++];
						if(newData.m_NumSheep == neg1Byte)
						{
							newData.m_NumSheep = -1;
						}
						
						newData.m_CurrentSpawnWave = newBytes[currentArrayIndex++];
						if(newData.m_CurrentSpawnWave == neg1Byte)
						{
							newData.m_CurrentSpawnWave = -1;
						}
						
						newData.m_BarracksUpgradeByte = newBytes[currentArrayIndex++];
						newData.m_GoldMineUpgradeByte = newBytes[currentArrayIndex++];
						newData.m_SheepFarmUpgradeByte = newBytes[currentArrayIndex++];
						
						newData.m_NumGold = BitConverter.ToInt32(newBytes, currentArrayIndex);
						currentArrayIndex += 4;
						
						// The same version gate as the live zones applies here.
						if(gameDataVersionNumber >= 2)
						{
							newData.m_NumTowers = newBytes[currentArrayIndex++];
						}
						
						int actionInt = newBytes[currentArrayIndex++];
						newData.m_ChosenAction.m_Action = (MultiplayerAction)actionInt;
						
						newData.m_ChosenAction.m_RegionTarget = newBytes[currentArrayIndex++];
						if(newData.m_ChosenAction.m_RegionTarget == neg1Byte)
						{
							newData.m_ChosenAction.m_RegionTarget = -1;
						}
						
						newData.m_ChosenAction.m_ExtraByte = newBytes[currentArrayIndex++];
						
						historyData.m_ZoneData[j] = newData;
					}
					
					// The snapshot's round label, with 0xFF mapped back to -1.
					historyData.m_RoundNumber = newBytes[currentArrayIndex++];
					if(historyData.m_RoundNumber == neg1Byte)
					{
						historyData.m_RoundNumber = -1;
					}
				}
				
				m_PostProcessedHistoryData[i] = historyData;
			}
			
			// Rebuilds the pre-processed history the same way, with 0xFF marking empty slots.
			int numPreProcessedHistoryData = newBytes[currentArrayIndex++];
			m_PreProcessedHistoryData = new AsyncHistoryData[numPreProcessedHistoryData];
			for(int i = 0; i < numPreProcessedHistoryData; i ++)
			{
				int numZoneDataInHistoryData = newBytes[currentArrayIndex++];
				AsyncHistoryData historyData = null;
				if(numZoneDataInHistoryData == neg1Byte)
				{
					continue;
				}
				else
				{
					// Each snapshot holds only zones, with owner, sheep, gold and, from version 2,
					// the tower count.
					historyData = new AsyncHistoryData();
					historyData.m_ZoneData = new AsyncZoneData[numZoneDataInHistoryData];
					for(int j = 0; j < numZoneDataInHistoryData; j ++)
					{
						AsyncZoneData newData = new AsyncZoneData();
						newData.m_ZoneIndex = j;
						
						newData.m_OwnerID = newBytes[currentArrayIndex++];
						if(newData.m_OwnerID == neg1Byte)
						{
							newData.m_OwnerID = -1;
						}
						
						newData.m_NumSheep = newBytes[currentArrayIndex++];
						if(newData.m_NumSheep == neg1Byte)
						{
							newData.m_NumSheep = -1;
						}
						
						newData.m_NumGold = BitConverter.ToInt32(newBytes, currentArrayIndex);
						currentArrayIndex += 4;
						
						if(gameDataVersionNumber >= 2)
						{
							newData.m_NumTowers = newBytes[currentArrayIndex++];
						}
						
						historyData.m_ZoneData[j] = newData;
					}
					
					historyData.m_RoundNumber = newBytes[currentArrayIndex++];
					if(historyData.m_RoundNumber == neg1Byte)
					{
						historyData.m_RoundNumber = -1;
					}
				}
				
				m_PreProcessedHistoryData[i] = historyData;
			}
			
			// Replaces any existing list, so loading never merges with earlier entries.
			m_EyeInTheSkyData = new List<AsyncEyeInTheSkyData>();
			int numEyeInTheSkyData = newBytes[currentArrayIndex++];
			for(int i = 0; i < numEyeInTheSkyData; i ++)
			{
				AsyncEyeInTheSkyData dataBlock = new AsyncEyeInTheSkyData();
				dataBlock.m_OwnerID = newBytes[currentArrayIndex++];
				dataBlock.m_RegionID = newBytes[currentArrayIndex++];
				// The starting round is read as 0 to 255 with no -1 mapping.
				dataBlock.m_StartingRound = newBytes[currentArrayIndex++];
				
				m_EyeInTheSkyData.Add(dataBlock);
			}
			
			// Reached only after every block has been read without an exception.
			m_LoadedSuccessfully = true;
		}
		catch(Exception err)
		{
			// The object may now be partly overwritten; callers must check m_LoadedSuccessfully
			// before using it.
			Debug.LogError("Exception trying to load data from byte array! Exception:\n"+err.ToString());
			m_LoadedSuccessfully = false;
		}
	}
	
}
