using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using JsonFx.Json;

/// <summary>
/// This class handles storing the data in a save format and writing it to a file / retrieving it back from storage.
/// In order to save this game data, simply call SaveGame() and in order to load it back, call LoadGame().
/// In addition, HasGameSave can be checked to see if there is an existing save - in which case the user has a game to
/// resume or he has started after a home update.
/// </summary>
public class SiegecraftTDGameSave
{
    // If we haven't migrated out of player prefs, then we should use the secure player prefs path key
    private const string PLAYER_PREFS_SAVE_KEY      = "SiegecraftTDMidGameSavePprefs";

    // Purely for debugging - stores the date and time of the save.
    public DateTime             m_GameSaveTime;
    // Contains the level load data so we can resume from the exact level that the user saved the game on (loaded on LevelSelectScreen.Start()).
    public LevelLoadData        m_LevelLoadData;
    // Current Wave the User is on. (Loaded by the GameControl Scene).
    public int                  m_CurrentWave;
    // Current amount of lives. (Loaded by the GameControl Scene).
    public int                  m_CurrentLives;
    // Current Super Weapon Power (Loaded by the GameControl Scene).
    public float                m_CurrentSuperWeaponPower;
    // Current amount of each resource type (Loaded by the GameControl Scene).
    public int[]                m_CurrentResources;
    // Data of each tower - location and type (Always * 3 since we have 3 types of towers) (Loaded by the GameControl Scene).
    public int[]                m_TowerData;
    // Whether the played level is set to HARD.
    public bool                 m_IsLevelHard;
    // Whether the game has used its super weapon. Necessary for tutorial popups and achievements
    public bool                 m_HasUsedSuperPower;

    // Stats
    public int                  m_NumUnitsKilledProgress;
    public int                  m_NumTowersBuiltProgress;
    public int                  m_NumTowersUpgradedProgress;
    public int                  m_NumTowersDestroyedProgress;

    // Towers and items selected
    public SiegecraftTowerType[] m_SelectedTowersForLevel;
    public ItemType[]            m_SelectedItemsForLevel;

    public SiegecraftTDGameSave()
    {
    }

    public static bool m_DoLoadFromSave = false;

    /// <summary>
    /// Path of the local game save file. It holds the game save data as a JSON string.
    /// </summary>
    private static string GAME_SAVE_FILE_PATH
    {
        get
        {
            return Application.persistentDataPath + "/" + PLAYER_PREFS_SAVE_KEY + ".txt";
        }
    }

    private static string OldGameSaveString
    {
        get
        {
            return SecurePlayerPrefsiCloud.GetString(PLAYER_PREFS_SAVE_KEY, string.Empty, false);
        }
        set
        {
            SecurePlayerPrefsiCloud.SetString(PLAYER_PREFS_SAVE_KEY, value);
        }
    }
    public static string GameSaveString
    {
        get
        {
            if (!string.IsNullOrEmpty(OldGameSaveString))
            {
                GameSaveString = OldGameSaveString;
                OldGameSaveString = string.Empty;
            }
            return LocalStorage.ReadString(GAME_SAVE_FILE_PATH);
        }
        set
        {
            LocalStorage.SaveString(GAME_SAVE_FILE_PATH, value);
        }
    }

    /// <summary>
    /// Whether the user has started a level yet (could also be outdated if no home update).
    /// </summary>
    public static bool HasGameSave
    {
        get
        {
            return !string.IsNullOrEmpty( GameSaveString );
        }
    }

    public static void ClearGameSave()
    {
        GameSaveString  = string.Empty;
        SecurePlayerPrefsiCloud.DeleteKey(PLAYER_PREFS_SAVE_KEY);
    }

    private int[] SelectedTowersForLevelInt
    {
        get
        {
            if ( m_SelectedTowersForLevel != null )
            {
                int[] towerInts             = new int[ m_SelectedTowersForLevel.Length ];
                for( int i = 0; i < m_SelectedTowersForLevel.Length; i++ )
                {
                    towerInts[ i ]          = (int)m_SelectedTowersForLevel[ i ];
                }
                return towerInts;
            }
            return new int[ 0 ];
        }
        set
        {
            if ( value != null )
            {
                m_SelectedTowersForLevel    = new SiegecraftTowerType[ value.Length ];
                for( int i = 0; i < value.Length; i++ )
                {
                    m_SelectedTowersForLevel[ i ] = (SiegecraftTowerType)value[ i ];
                }
            }
            else
            {
                m_SelectedTowersForLevel    = new SiegecraftTowerType[ 0 ];
            }
        }
    }

    private int[] SelectedItemsForLevelInt
    {
        get
        {
            if ( m_SelectedItemsForLevel != null )
            {
                int[] itemInts              = new int[ m_SelectedItemsForLevel.Length ];
                for( int i = 0; i < m_SelectedItemsForLevel.Length; i++ )
                {
                    itemInts[ i ]           = (int)m_SelectedItemsForLevel[ i ];
                }
                return itemInts;
            }
            return new int[ 0 ];
        }
        set
        {
            if ( value != null )
            {
                m_SelectedItemsForLevel     = new ItemType[ value.Length ];
                for( int i = 0; i < value.Length; i++ )
                {
                    m_SelectedItemsForLevel[ i ] = (ItemType)value[ i ];
                }
            }
            else
            {
                m_SelectedItemsForLevel     = new ItemType[ 0 ];
            }
        }
    }

    /// <summary>
    /// Save the game - 'sup.
    /// </summary>
    public static void SaveGame()
    {
        if ( LevelSelectScreenManager.m_LevelToLoad == null )
        {
            Debug.LogWarning( "Cant save game because Level To Load dat ais null! You didnt run from the GUI Scene, did you? Not saving!" );
            return;
        }

        SiegecraftTDGameSave gameSave   = new SiegecraftTDGameSave();

        // Grab the general stuff (load level data, wave and user lives)
        gameSave.m_GameSaveTime         = DateTime.Now;
        gameSave.m_LevelLoadData        = LevelSelectScreenManager.m_LevelToLoad;
        gameSave.m_CurrentWave          = SpawnManager.GetCurrentWave();
        gameSave.m_CurrentLives         = GameControl.GetPlayerLife();
        gameSave.m_CurrentResources     = GameControl.GetAllResourceVal();
        gameSave.m_CurrentSuperWeaponPower = SuperWeaponManager.GetCurrentProgress();
        gameSave.m_HasUsedSuperPower    = SuperWeaponManager.HasWeaponBeenUsed;

        gameSave.m_NumUnitsKilledProgress       = StatTracker.m_Instance.m_UnitsKilled.Count;
        gameSave.m_NumTowersBuiltProgress       = StatTracker.m_Instance.m_TowersBuilt.Count;
        gameSave.m_NumTowersUpgradedProgress    = StatTracker.m_Instance.m_NumTowerUpgrades;
        gameSave.m_NumTowersDestroyedProgress   = StatTracker.m_Instance.m_TowersDestroyed.Count;

        gameSave.m_IsLevelHard          = LevelSelectScreenManager.m_IsLevelHard;

        // Now grab the tower data from the build manager
        gameSave.m_TowerData            = BuildManager.PopulateIntTowerDataArrayFromCurrentLayout();

        // Grab the tower types from the tower list
        UnitTower[] towerList           = BuildManager.GetTowerList();
        if ( towerList != null )
        {
            gameSave.m_SelectedTowersForLevel = new SiegecraftTowerType[ towerList.Length ];
            // Now for each tower, add the tower type from it into the tower list
            for( int i = 0; i < towerList.Length; i++ )
            {
                gameSave.m_SelectedTowersForLevel[ i ] = towerList[ i ].m_SiegecraftTowerType;
            }
        }
        else
        {
            Debug.LogWarning( "Selected towers is null! Cant save towers!" );
            gameSave.m_SelectedTowersForLevel = new SiegecraftTowerType[ 0 ];
        }

        // Grab the item data
        ItemData[] itemsData            = ItemSelectScreenManager.Items;
        if ( itemsData != null )
        {
            gameSave.m_SelectedItemsForLevel = new ItemType[ itemsData.Length ];
            for( int i = 0; i < itemsData.Length; i++ )
            {
                gameSave.m_SelectedItemsForLevel[ i ] = itemsData[ i ].m_ItemType;
            }
        }
        else
        {
            Debug.LogWarning( "Selected items is null! Cant save items!" );
            gameSave.m_SelectedItemsForLevel = new ItemType[ 0 ];
        }

        // Now that we have all the data, we need to convert it to save format and write it to a file. We use JSON for that.
        Debug.Log("Just saved game! Game save data:\n\n" + (GameSaveString = gameSave.ToJSONString(true)));
    }

    /// <summary>
    /// Loads the game from the save file.
    /// @note: DO NOT expect a game save to be returned at all times - null might be returned if the save doesnt exist so make sure to check!
    /// Ofcourse, we check if the file exists first so we don't try and grab the file when there isn't one.
    /// </summary>
    public static SiegecraftTDGameSave LoadGame()
    {
        if ( HasGameSave )
        {
            SiegecraftTDGameSave gameSave   = new SiegecraftTDGameSave();
            gameSave.FromJSONString( GameSaveString );
            return gameSave;
        }
        return null;
    }

    public override string ToString()
    {
        return "SiegecraftTDGameSave: Date = " + m_GameSaveTime + ", Wave = " + m_CurrentWave + ", Lives = " + m_CurrentLives + ", TowerData = " + m_TowerData.Length
            + ", Selected Towers = " + m_SelectedTowersForLevel.Length + ", Selected Items = " + m_SelectedItemsForLevel.Length
            + ", Scene = " + m_LevelLoadData.m_SceneToLoad + ", Level ID = " + m_LevelLoadData.m_LevelID + ".";
    }

    #region Serialization to / from Strings

    private string ToJSONString(bool a_Pretty = false)
    {
        Dictionary<string, object> jsonDict = ToJSONDict();
        StringBuilder stringBuilder         = new StringBuilder();
        JsonWriterSettings jsonWriterSettings   = new JsonWriterSettings();
        jsonWriterSettings.PrettyPrint      = a_Pretty;
        JsonWriter writer                   = new JsonWriter( stringBuilder, jsonWriterSettings );
        writer.Write( jsonDict );
        return stringBuilder.ToString();
    }

    private Dictionary<string, object> ToJSONDict()
    {
        Dictionary<string, object> jsonDict = new Dictionary<string, object>();

        jsonDict[ "saveTimeOADate" ]        = m_GameSaveTime.ToOADate();
        jsonDict[ "currWave" ]              = m_CurrentWave;
        jsonDict[ "currLives" ]             = m_CurrentLives;
        jsonDict[ "towerData" ]             = m_TowerData;
        jsonDict[ "currResources" ]         = m_CurrentResources;
        jsonDict[ "superWeapon" ]           = m_CurrentSuperWeaponPower;
        jsonDict[ "hasUsedSuperWeapon" ]    = m_HasUsedSuperPower;
        jsonDict[ "numUnitsKilled" ]        = m_NumUnitsKilledProgress;
        jsonDict[ "numTowersBuilt" ]        = m_NumTowersBuiltProgress;
        jsonDict[ "numTowersUpgraded" ]     = m_NumTowersUpgradedProgress;
        jsonDict[ "numTowersDestroyed" ]    = m_NumTowersDestroyedProgress;
        jsonDict[ "selectedTowersInt" ]     = SelectedTowersForLevelInt;
        jsonDict[ "selectedItemsInt" ]      = SelectedItemsForLevelInt;

        jsonDict[ "lld_Scene" ]             = m_LevelLoadData.m_SceneToLoad;
        jsonDict[ "lld_LevelNameTag" ]      = m_LevelLoadData.m_LevelNameTag;
        jsonDict[ "lld_LevelID" ]           = m_LevelLoadData.m_LevelID;
        jsonDict[ "lld_LevelIndex" ]        = m_LevelLoadData.m_LevelIndex;

        jsonDict[ "lld_EasyHealth" ]        = m_LevelLoadData.m_EasyModeHealthMultiplier;
        jsonDict[ "lld_EasySpeed" ]         = m_LevelLoadData.m_EasyModeSpeedMultiplier;
        jsonDict[ "lld_EasyBonus" ]         = m_LevelLoadData.m_EasyModeWaveGoldMultiplier;

        jsonDict[ "lld_HardHealth" ]        = m_LevelLoadData.m_HardModeHealthMultiplier;
        jsonDict[ "lld_HardSpeed" ]         = m_LevelLoadData.m_HardModeSpeedMultiplier;
        jsonDict[ "lld_HardBonus" ]         = m_LevelLoadData.m_HardModeWaveGoldMultiplier;

        jsonDict[ "lld_GPGID" ]             = m_LevelLoadData.m_GooglePlayGamesLeaderboardID;
        jsonDict[ "lld_GCID" ]              = m_LevelLoadData.m_GameCenterLeaderboardID;
        jsonDict[ "lld_GCGroupID" ]         = m_LevelLoadData.m_GameCenterGroupLeaderboardID;
        jsonDict[ "lld_GCGroupIndex" ]      = m_LevelLoadData.m_GameCenterGroupLeaderboardIndex;

        jsonDict[ "isHard" ]                = m_IsLevelHard;

        return jsonDict;
    }

    /// <summary>
    /// From string game save.
    /// </summary>
    /// <param name="a_JSONString">Data string.</param>
    private void FromJSONString( string a_JSONString )
    {
        Dictionary<string, object> jsonDict = JsonReader.Deserialize<Dictionary<string, object>>( a_JSONString );
        FromJSONDict( jsonDict );
    }

    private void FromJSONDict( Dictionary<string, object> a_JSONDict )
    {
        if ( a_JSONDict == null )
        {
            Debug.LogError( "Json dict is null!" );
            return;
        }

        double saveTime                     = GetValueFromDict<double>( a_JSONDict, "saveTimeOADate", 0 );
        m_GameSaveTime                      = DateTime.FromOADate( saveTime );
        m_CurrentWave                       = GetValueFromDict<int>( a_JSONDict, "currWave", -1 );
        m_CurrentLives                      = GetValueFromDict<int>( a_JSONDict, "currLives", -1 );
        m_CurrentResources                  = GetValueFromDict<int[]>( a_JSONDict, "currResources", new int[ 2 ] );
        m_CurrentSuperWeaponPower           = GetFloatValueFromDict( a_JSONDict, "superWeapon", 0.0f );
        m_HasUsedSuperPower                 = GetValueFromDict<bool>( a_JSONDict, "hasUsedSuperWeapon", false );
        m_NumUnitsKilledProgress            = GetValueFromDict<int>( a_JSONDict, "numUnitsKilled", 0 );
        m_NumTowersBuiltProgress            = GetValueFromDict<int>( a_JSONDict, "numTowersBuilt", 0 );
        m_NumTowersUpgradedProgress         = GetValueFromDict<int>( a_JSONDict, "numTowersUpgraded", 0 );
        m_NumTowersDestroyedProgress        = GetValueFromDict<int>( a_JSONDict, "numTowersDestroyed", 0 );

        // Level Load Data
        m_LevelLoadData                     = new LevelLoadData();
        m_LevelLoadData.m_SceneToLoad       = GetValueFromDict<string>( a_JSONDict, "lld_Scene", null );
        m_LevelLoadData.m_LevelNameTag      = GetValueFromDict<string>( a_JSONDict, "lld_LevelNameTag", null );
        m_LevelLoadData.m_LevelID           = GetValueFromDict<int>( a_JSONDict, "lld_LevelID", -1 );
        m_LevelLoadData.m_LevelIndex        = GetValueFromDict<int>( a_JSONDict, "lld_LevelIndex", -1 );

        m_LevelLoadData.m_EasyModeHealthMultiplier          = GetFloatValueFromDict( a_JSONDict, "lld_EasyHealth", 0.65f );
        m_LevelLoadData.m_EasyModeSpeedMultiplier           = GetFloatValueFromDict( a_JSONDict, "lld_EasySpeed", 0.65f );
        m_LevelLoadData.m_EasyModeWaveGoldMultiplier        = GetFloatValueFromDict( a_JSONDict, "lld_EasyBonus", 1.5f );

        m_LevelLoadData.m_HardModeHealthMultiplier          = GetFloatValueFromDict( a_JSONDict, "lld_HardHealth", 1.0f );
        m_LevelLoadData.m_HardModeSpeedMultiplier           = GetFloatValueFromDict( a_JSONDict, "lld_HardSpeed", 1.0f );
        m_LevelLoadData.m_HardModeWaveGoldMultiplier        = GetFloatValueFromDict( a_JSONDict, "lld_HardBonus", 1.0f );

        m_LevelLoadData.m_GooglePlayGamesLeaderboardID      = GetValueFromDict<string>( a_JSONDict, "lld_GPGID", string.Empty );
        m_LevelLoadData.m_GameCenterLeaderboardID           = GetValueFromDict<string>( a_JSONDict, "lld_GCID", string.Empty );
        m_LevelLoadData.m_GameCenterGroupLeaderboardID      = GetValueFromDict<string>( a_JSONDict, "lld_GCGroupID", string.Empty );
        m_LevelLoadData.m_GameCenterGroupLeaderboardIndex   = GetValueFromDict<int>( a_JSONDict, "lld_GCGroupIndex", 0 );

        m_IsLevelHard                       = GetValueFromDict<bool>( a_JSONDict, "isHard", true );
        m_TowerData                         = GetValueFromDict<int[]>( a_JSONDict, "towerData", new int[ 0 ] );
        SelectedTowersForLevelInt           = GetValueFromDict<int[]>( a_JSONDict, "selectedTowersInt", new int[ 0 ] );
        SelectedItemsForLevelInt            = GetValueFromDict<int[]>( a_JSONDict, "selectedItemsInt", new int[ 0 ] );
    }

    private float GetFloatValueFromDict( Dictionary<string, object> a_Dict, string a_Key, float a_DefaultValue )
    {
        double doubleValue                  = GetValueFromDict<double>( a_Dict, a_Key, double.NaN );
        if ( double.IsNaN( doubleValue ) )
        {
            float floatValue                = GetValueFromDict<float>( a_Dict, a_Key, float.NaN );
            if ( float.IsNaN( floatValue ) )
            {
                int intValue                = GetValueFromDict<int>( a_Dict, a_Key, int.MinValue );
                return ( intValue == int.MinValue ) ? a_DefaultValue : intValue;
            }
            return floatValue;
        }
        return (float)doubleValue;
    }

    private T GetValueFromDict<T>( Dictionary<string, object> a_Dict, string a_Key, T a_DefaultValue )
    {
        if ( a_Dict.ContainsKey( a_Key ) )
        {
            object value                    = a_Dict[ a_Key ];
            if ( value is T )
            {
                return (T)value;
            }
        }
        return a_DefaultValue;
    }

    #endregion
}
