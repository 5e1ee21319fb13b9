/*
 * Serializable records for an asynchronous match: a history snapshot holds arrays of per-player
 * stats and per-zone state, and each zone carries the action chosen for it. Copy constructors make
 * independent copies, and the zone copy also duplicates its action and its tower array. Several
 * small counters are packed into single bytes. Each pair of byte properties splits one byte into
 * bit fields, and the Int variants clamp to the field's width before writing through them. A value
 * of -1 marks an unset int, and SiegecraftTowerType.COUNT stands for no tower.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

#region Common

// Have to wrap it for Json to handle it, it doesn't like arrays.
[Serializable]
public class TowerTypeAndLevel
{
    public SiegecraftTowerType m_SiegecraftTowerType;
    public int m_UpgradeLevel;

    /// <summary>
    /// Empty is one shared static instance in which COUNT and -1 mean no tower and no level.
    /// Because it is a mutable object, a change to its members is seen by every reader of Empty.
    /// </summary>
    static public TowerTypeAndLevel Empty = new TowerTypeAndLevel() { m_SiegecraftTowerType = SiegecraftTowerType.COUNT, m_UpgradeLevel = -1 };
}
#endregion


#region History
/// <summary>
/// One round's snapshot of all players and zones; m_RoundNumber stays -1 until a round is assigned.
/// </summary>
[Serializable]
public class AsyncHistoryData
{
    public AsyncPlayerData[] m_Players;
    public AsyncZoneData[] m_ZoneData;
    public int m_RoundNumber = -1;
}
#endregion

#region Player
[Serializable]
public class AsyncPlayerData
{
    public int m_Score;
    public int m_Knights;
    public int m_NumCatapults;
    public int m_NumEyeInTheSky;

    public int m_DefeatedInRound = -1;

    /// <summary>
    /// Both ratings default to -1, so an unset rating can be told apart from a real zero.
    /// </summary>
    public long m_GlobalRating = -1;
    public long m_GameSpecificRating = -1;

    public string m_HotSeatPlayerName = string.Empty;

    public AsyncPlayerData() { }

    /// <summary>
    /// Copies each field in turn. The name string is shared by reference, which still leaves the
    /// copy independent because strings are immutable.
    /// </summary>
    public AsyncPlayerData( AsyncPlayerData other )
    {
        m_Score = other.m_Score;
        m_Knights = other.m_Knights;
        m_NumCatapults = other.m_NumCatapults;
        m_NumEyeInTheSky = other.m_NumEyeInTheSky;

        m_DefeatedInRound = other.m_DefeatedInRound;

        m_GlobalRating = other.m_GlobalRating;
        m_GameSpecificRating = other.m_GameSpecificRating;

        m_HotSeatPlayerName = other.m_HotSeatPlayerName;
    }

    /// <summary>
    /// Only score, knights and global rating are printed; catapults, Eye In The Sky count and
    /// defeat round are left out.
    /// </summary>
    public override string ToString()
    {
        return "AsyncPlayer [" + m_Score + ", " + m_Knights + ", " + m_GlobalRating + "]";
    }
}
#endregion

#region Regions

[Serializable]
public class AsyncZoneData
{
    public int m_ZoneIndex = -1; // Which region is this data for.
    public int m_OwnerID = -1; // Who currently owns it?
    public int m_NumSheep = -1; // How many Sheep currently in the region?
    public int m_NumGold = -1; // Gold.
    public int m_NumWallResources = -1; // Wall resources.

    public int m_CurrentSpawnWave = -1;

    /// <summary>
    /// The bit layouts are set by the properties below. Barracks and gold mine each use a low and a
    /// high nibble, and the sheep farm byte uses two low bits and six high bits.
    /// </summary>
    public byte m_BarracksUpgradeByte; // Covers both Strength and Volume
    public byte m_GoldMineUpgradeByte; // Covers Local and Global Gold Main Upgrades
    public byte m_SheepFarmUpgradeByte; // Covers Local Sheep Farm Upgrade and last tick round

    /// <summary>
    /// Six tower slots hold the enum's int value; -1 means empty and reads back through
    /// SelectedTowerType1..6 as COUNT.
    /// </summary>
    public int m_SelectedTower1 = -1;
    public int m_SelectedTower2 = -1;
    public int m_SelectedTower3 = -1;
    public int m_SelectedTower4 = -1;
    public int m_SelectedTower5 = -1;
    public int m_SelectedTower6 = -1;

    public byte m_NumTowers;

    public int[] m_ZoneTowerData;

    /// <summary>
    /// Starts as a non-null action because the copy constructor dereferences other.m_ChosenAction.
    /// </summary>
    public AsyncActionData m_ChosenAction = new AsyncActionData();

    public bool m_HasBeenDefended;

    public bool m_HasActionBeenDisplayed;

    public AsyncZoneData() { }

    /// <summary>
    /// Deep copy: the action and the tower array are duplicated, so editing the copy leaves the
    /// source zone unchanged.
    /// </summary>
    public AsyncZoneData( AsyncZoneData other )
    {
        m_ZoneIndex = other.m_ZoneIndex;
        m_OwnerID = other.m_OwnerID;
        m_NumSheep = other.m_NumSheep;
        m_NumGold = other.m_NumGold;
        m_NumTowers = other.m_NumTowers;
        m_NumWallResources = other.m_NumWallResources;
        m_CurrentSpawnWave = other.m_CurrentSpawnWave;

        m_BarracksUpgradeByte = other.m_BarracksUpgradeByte;
        m_GoldMineUpgradeByte = other.m_GoldMineUpgradeByte;
        m_SheepFarmUpgradeByte = other.m_SheepFarmUpgradeByte;

        m_ChosenAction = new AsyncActionData(other.m_ChosenAction);

        m_HasBeenDefended = other.m_HasBeenDefended;
        m_HasActionBeenDisplayed = other.m_HasActionBeenDisplayed;

        m_SelectedTower1 = other.m_SelectedTower1;
        m_SelectedTower2 = other.m_SelectedTower2;
        m_SelectedTower3 = other.m_SelectedTower3;
        m_SelectedTower4 = other.m_SelectedTower4;
        m_SelectedTower5 = other.m_SelectedTower5;
        m_SelectedTower6 = other.m_SelectedTower6;

        // This will be a constant size...
        if( other.m_ZoneTowerData != null )
        {
            // Same length as the source and filled one element at a time; a null source array
            // stays null.
            m_ZoneTowerData = new int[other.m_ZoneTowerData.Length];
            for( int i = 0; i < m_ZoneTowerData.Length; ++i )
                m_ZoneTowerData[i] = other.m_ZoneTowerData[i];
        }
        else
            m_ZoneTowerData = null;
    }

    /// <summary>
    /// Barracks strength lives in the low four bits (0..15). The setter ORs the new value with the
    /// current capacity multiplied by 16. Example: byte 53 holds capacity 3 and strength 5; setting
    /// strength 7 gives 7 | 48 = 55, and capacity still reads 3.
    /// </summary>
    public byte BarracksStrengthUpgradeByte
    {
        // Lower four bits.
        get
        {
            return (byte)(m_BarracksUpgradeByte & 15);
        }
        set
        {
            m_BarracksUpgradeByte = (byte)(value | BarracksCapacityUpgradeByte * 16);
        }
    }
    public int BarracksStrengthUpgradeInt
    {
        get
        {
            return BarracksStrengthUpgradeByte;
        }
        set
        {
            // Clamping keeps the value within four bits before it is packed: 20 becomes 15 and -3
            // becomes 0.
            int clampedValue = Mathf.Clamp( value, 0, 15 );
            BarracksStrengthUpgradeByte = (byte)clampedValue;
        }
    }
    /// <summary>
    /// Dividing by 16 drops the low nibble and returns bits 4..7 as a value from 0 to 15.
    /// </summary>
    public byte BarracksCapacityUpgradeByte
    {
        // Upper Four Bits.
        get
        {
            return (byte)(m_BarracksUpgradeByte / 16);
        }
        set
        {
            // Example: with strength 5, setting capacity 2 gives 5 | 32 = 37. Then 37 / 16 = 2 and
            // 37 & 15 = 5, so both fields survive.
            m_BarracksUpgradeByte = (byte)( BarracksStrengthUpgradeByte | value * 16);
        }
    }
    public int BarracksCapacityUpgradeInt
    {
        get
        {
            return BarracksCapacityUpgradeByte;
        }
        set
        {
            int clampedValue = Mathf.Clamp( value, 0, 15 );
            BarracksCapacityUpgradeByte = (byte)clampedValue;
        }
    }

    /// <summary>
    /// Same nibble layout as barracks: the local gold mine level is in the low four bits and the
    /// global upgrade level in the high four.
    /// </summary>
    public byte GoldMineUpgradeByte
    {
        // Lower four bits.
        get
        {
            return (byte)(m_GoldMineUpgradeByte & 15);
        }
        set
        {
            m_GoldMineUpgradeByte = (byte)(value | GoldMineGlobalUpgradeByte * 16);
        }
    }
    public int GoldMineUpgradeInt
    {
        get
        {
            return GoldMineUpgradeByte;
        }
        set
        {
            int clampedValue = Mathf.Clamp( value, 0, 15 );
            GoldMineUpgradeByte = (byte)clampedValue;
        }
    }

    public byte GoldMineGlobalUpgradeByte
    {
        // Upper Four Bits.
        get
        {
            return (byte)(m_GoldMineUpgradeByte / 16);
        }
        set
        {
            m_GoldMineUpgradeByte = (byte)( GoldMineUpgradeByte | value * 16 );
        }
    }
    public int GoldMineGlobalUpgradeInt
    {
        get
        {
            return GoldMineGlobalUpgradeByte;
        }
        set
        {
            int clampedValue = Mathf.Clamp( value, 0, 15 );
            GoldMineGlobalUpgradeByte = (byte)clampedValue;
        }
    }

    /// <summary>
    /// The sheep farm level uses only the low two bits (0..3). The setter ORs it with the stored
    /// round multiplied by 4.
    /// </summary>
    public byte SheepFarmUpgradeByte
    {
        // Lower two bits.
        get
        {
            return (byte)(m_SheepFarmUpgradeByte & 3);
        }
        set
        {
            // Example: level 2 with last tick round 10 gives 2 | 40 = 42. Then 42 & 3 = 2 and 42 /
            // 4 = 10.
            m_SheepFarmUpgradeByte = (byte)(value | SheepFarmLastTickRoundByte * 4);
        }
    }
    public int SheepFarmUpgradeInt
    {
        get
        {
            return SheepFarmUpgradeByte;
        }
        set
        {
            // Clamped to 0..3 because only two bits are available.
            int clampedValue = Mathf.Clamp( value, 0, 3 );
            SheepFarmUpgradeByte = (byte)clampedValue;
        }
    }

    public byte SheepFarmLastTickRoundByte
    {
        // Upper six bits => Up to 64.
        get
        {
            return (byte)(m_SheepFarmUpgradeByte / 4);
        }
        set
        {
            m_SheepFarmUpgradeByte = (byte)( SheepFarmUpgradeByte | value * 4 );
        }
    }
    public int SheepFarmLastTickRoundInt
    {
        get
        {
            return SheepFarmLastTickRoundByte;
        }
        set
        {
            // Six bits hold 0..63, so any later round is stored as 63.
            int clampedValue = Mathf.Clamp( value, 0, 63 );
            SheepFarmLastTickRoundByte = (byte)clampedValue;
        }
    }

    /// <summary>
    /// A level of 0 means nothing is built, and any level from 1 up counts as present. HasGoldMine
    /// and HasSheepFarm apply the same rule to their own fields.
    /// </summary>
    public bool HasBarracks
    {
        get
        {
            return BarracksStrengthUpgradeInt > 0;
        }
    }

    public bool HasGoldMine
    {
        get
        {
            return GoldMineUpgradeInt > 0;
        }
    }

    /// <summary>
    /// Reads the high nibble of the gold mine byte, whether or not a local mine exists.
    /// </summary>
    public bool HasGoldMineGlobalUpgrade
    {
        get
        {
            return GoldMineGlobalUpgradeInt > 0;
        }
    }

    public bool HasSheepFarm
    {
        get
        {
            return SheepFarmUpgradeInt > 0;
        }
    }

    /// <summary>
    /// Compares the raw ints with -1, so a single filled slot is enough to return true.
    /// </summary>
    public bool HaveTowersBeenSelected()
    {
        return !( m_SelectedTower1 == -1 && m_SelectedTower2 == -1 && m_SelectedTower3 == -1 && m_SelectedTower4 == -1 && m_SelectedTower5 == -1 && m_SelectedTower6 == -1 );
    }

    /// <summary>
    /// Negative values map to COUNT; non-negative values are cast straight to the enum.
    /// </summary>
    private SiegecraftTowerType GetSiegecraftTowerTypeFromInt( int intVal )
    {
        if( intVal < 0 )
            return SiegecraftTowerType.COUNT;
        return (SiegecraftTowerType)intVal;
    }

    public SiegecraftTowerType SelectedTowerType1
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower1 );
        }
        set
        {
            m_SelectedTower1 = (int)value;
        }
    }

    public SiegecraftTowerType SelectedTowerType2
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower2 );
        }
        set
        {
            m_SelectedTower2 = (int)value;
        }
    }

    public SiegecraftTowerType SelectedTowerType3
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower3 );
        }
        set
        {
            m_SelectedTower3 = (int)value;
        }
    }

    public SiegecraftTowerType SelectedTowerType4
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower4 );
        }
        set
        {
            m_SelectedTower4 = (int)value;
        }
    }

    public SiegecraftTowerType SelectedTowerType5
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower5 );
        }
        set
        {
            m_SelectedTower5 = (int)value;
        }
    }

    public SiegecraftTowerType SelectedTowerType6
    {
        get
        {
            return GetSiegecraftTowerTypeFromInt( m_SelectedTower6 );
        }
        set
        {
            m_SelectedTower6 = (int)value;
        }
    }

    /// <summary>
    /// Collects all six slots in slot order, then drops the empty ones (COUNT). Example: slots A,
    /// empty, B, empty, empty, empty yield [A, B].
    /// </summary>
    public SiegecraftTowerType[] GetAllSelectedTowerTypes()
    {
        List<SiegecraftTowerType> towerTypes = new List<SiegecraftTowerType>();
        towerTypes.Add( SelectedTowerType1 );
        towerTypes.Add( SelectedTowerType2 );
        towerTypes.Add( SelectedTowerType3 );
        towerTypes.Add( SelectedTowerType4 );
        towerTypes.Add( SelectedTowerType5 );
        towerTypes.Add( SelectedTowerType6 );

        // Remove any SiegecraftTowerType.COUNT entries in reverse order.
        for( int i = towerTypes.Count - 1; i >= 0; --i )
        {
            // Walking backwards means RemoveAt only shifts entries that were already checked, so
            // no slot is skipped.
            if( towerTypes[i] == SiegecraftTowerType.COUNT )
                towerTypes.RemoveAt( i );
        }

        return towerTypes.ToArray();
    }

    /// <summary>
    /// Copies tower types from the first six entries in order, and a null array does nothing. A
    /// null or missing entry leaves that slot's earlier value in place. Example: a two-element
    /// array updates slots 1 and 2 while slots 3..6 keep what they held.
    /// </summary>
    public void SetSelectedTowerTypes( UnitTower[] chosenTowers )
    {
        if( chosenTowers == null )
            return;

        if( chosenTowers.Length > 0 && chosenTowers[0] != null )
            SelectedTowerType1 = chosenTowers[0].m_SiegecraftTowerType;
        if( chosenTowers.Length > 1 && chosenTowers[1] != null )
            SelectedTowerType2 = chosenTowers[1].m_SiegecraftTowerType;
        if( chosenTowers.Length > 2 && chosenTowers[2] != null )
            SelectedTowerType3 = chosenTowers[2].m_SiegecraftTowerType;
        if( chosenTowers.Length > 3 && chosenTowers[3] != null )
            SelectedTowerType4 = chosenTowers[3].m_SiegecraftTowerType;
        if( chosenTowers.Length > 4 && chosenTowers[4] != null )
            SelectedTowerType5 = chosenTowers[4].m_SiegecraftTowerType;
        if( chosenTowers.Length > 5 && chosenTowers[5] != null )
            SelectedTowerType6 = chosenTowers[5].m_SiegecraftTowerType;
    }
}
#endregion

#region Actions
/// <summary>
/// One chosen action. The properties below reuse m_RegionTarget and m_ExtraByte with different
/// meanings depending on the action.
/// </summary>
[Serializable]
public class AsyncActionData
{
    public MultiplayerAction m_Action;

    public int m_RegionTarget = -1; // Only used for trading units.

    /// <summary>
    /// Holds either the build option or the packed knight and catapult counts. Both views share
    /// this byte, so writing one overwrites the other.
    /// </summary>
    public byte m_ExtraByte; // Used for various things.

    public AsyncActionData() { }

    public AsyncActionData( AsyncActionData other )
    {
        m_Action = other.m_Action;
        m_RegionTarget = other.m_RegionTarget;
        m_ExtraByte = other.m_ExtraByte;
    }

    /// <summary>
    /// Builds a new instance on each read, so changes to one result never reach another; m_Action
    /// keeps the enum's default value.
    /// </summary>
    static public AsyncActionData EmptyAction
    {
        get
        {
            AsyncActionData result = new AsyncActionData();
            result.m_RegionTarget = -1;
            result.ExtraByteIsEmpty = true;
            return result;
        }
    }

    // Empty byte for sending.
    public bool ExtraByteIsEmpty
    {
        get
        {
            return m_ExtraByte == 0;
        }
        set
        {
            // Assigning false does nothing, so this can only clear the byte and never restore an
            // earlier value.
            if( value )
                m_ExtraByte = 0;
        }
    }

    // Time remaining for this build
    public int BuildTimeRemaining
    {
        // Reads and writes m_RegionTarget, so a build time and a region target cannot be held at
        // the same time.
        get
        {
            return m_RegionTarget;
        }
        set
        {
            m_RegionTarget = value;
        }
    }

    public int BuildOptionInt
    {
        get
        {
            return m_ExtraByte;
        }
        set
        {
            m_ExtraByte = (byte)value;
        }
    }

    /// <summary>
    /// The enum value is stored through BuildOptionInt, so it occupies the single extra byte.
    /// </summary>
    public MultiplayerBuildOption BuildOption
    {
        get
        {
            return (MultiplayerBuildOption)BuildOptionInt;
        }
        set
        {
            BuildOptionInt = (int)value;
        }
    }

    public bool BuildOptionIsUpgrade
    {
        get
        {
            // Only the listed upgrade levels count. Base builds such as Barracks, GoldMine or
            // SheepFarm fall through to false.
            switch( BuildOption )
            {
                case MultiplayerBuildOption.GoldMineUpgrade2:
                case MultiplayerBuildOption.GoldMineUpgrade3:
                case MultiplayerBuildOption.GoldMineGlobalUpgrade:
                case MultiplayerBuildOption.BarracksCapacityUpgrade2:
                case MultiplayerBuildOption.BarracksCapacityUpgrade3:
                case MultiplayerBuildOption.BarracksStrengthUpgrade2:
                case MultiplayerBuildOption.BarracksStrengthUpgrade3:
                case MultiplayerBuildOption.SheepFarmUpgrade2:
                case MultiplayerBuildOption.SheepFarmUpgrade3:
                    return true;
            }

            return false;
        }
    }

    public string BuildTypePrettyString
    {
        get
        {
            if( BuildOptionIsUpgrade )
                return I18nManager.GetTranslatedString( "Multiplayer.Upgrading" );
            else
                return I18nManager.GetTranslatedString( "Multiplayer.Building" );
        }
    }

    // Using translated strings to make things look nicer.
    public string BuildOptionPrettyString
    {
        get
        {
            // Each upgrade level maps to the name of its base building, so GoldMineGlobalUpgrade
            // shows the gold mine name. Options not listed fall back to untranslated text that
            // holds the enum name.
            switch( BuildOption )
            {
                case MultiplayerBuildOption.Barracks:               return I18nManager.GetTranslatedString( "Multiplayer.Barracks" );
                case MultiplayerBuildOption.Catapult:               return I18nManager.GetTranslatedString( "Catapult" );
                case MultiplayerBuildOption.EyeInTheSky:            return I18nManager.GetTranslatedString( "Multiplayer.Dirigible" );

                case MultiplayerBuildOption.GoldMine:
                case MultiplayerBuildOption.GoldMineUpgrade2:
                case MultiplayerBuildOption.GoldMineUpgrade3:
                case MultiplayerBuildOption.GoldMineGlobalUpgrade:
                    return I18nManager.GetTranslatedString( "Multiplayer.GoldMine" );

                case MultiplayerBuildOption.BarracksCapacityUpgrade2:
                case MultiplayerBuildOption.BarracksCapacityUpgrade3:
                    return I18nManager.GetTranslatedString( "Multiplayer.BarracksCapacity" );

                case MultiplayerBuildOption.BarracksStrengthUpgrade2:
                case MultiplayerBuildOption.BarracksStrengthUpgrade3:
                    return I18nManager.GetTranslatedString( "Multiplayer.BarracksStrength" );

                case MultiplayerBuildOption.SheepFarm:
                case MultiplayerBuildOption.SheepFarmUpgrade2:
                case MultiplayerBuildOption.SheepFarmUpgrade3:
                    return I18nManager.GetTranslatedString( "Multiplayer.SheepFarm" );

                default:                                            return "Unknown (" + BuildOption + ")";
            }

        }
    }

    /// <summary>
    /// Knights use the low five bits (0..31) and catapults the top three (0..7). Example: 20
    /// knights and 3 catapults give 20 | 96 = 116. Then 116 &amp; 31 = 20 and 116 / 32 = 3.
    /// </summary>
    public byte NumKnightsByte
    {
        // Lower five bits.
        get
        {
            return (byte)(m_ExtraByte & 31);
        }
        set
        {
            m_ExtraByte = (byte)(value | NumCatapultsByte * 32);
        }
    }

    public byte NumCatapultsByte
    {
        // Upper three bits.
        get
        {
            return (byte)(m_ExtraByte / 32);
        }
        set
        {
            m_ExtraByte = (byte)( NumKnightsByte | value * 32 );
        }
    }

    public int NumKnights
    {
        get
        {
            return NumKnightsByte;
        }
        set
        {
            // Clamped to 0..31 to fit five bits, so 40 knights are stored as 31.
            int clampedValue = Mathf.Clamp( value, 0, 31 );
            NumKnightsByte = (byte)clampedValue;
        }
    }

    public int NumCatapults
    {
        get
        {
            return NumCatapultsByte;
        }
        set
        {
            int clampedValue = Mathf.Clamp( value, 0, 7 );
            NumCatapultsByte = (byte)clampedValue;
        }
    }
}
#endregion

#region EyeInTheSky
/// <summary>
/// Eye In The Sky record holding an owner, a region and a starting round, each -1 until assigned.
/// </summary>
[Serializable]
public class AsyncEyeInTheSkyData
{
    public int m_OwnerID = -1;
    public int m_RegionID = -1;

    public int m_StartingRound = -1;
}
#endregion
