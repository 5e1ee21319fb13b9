/*
 * Turns a stored experience total into a player level using m_LevelUnlockables, where entry i
 * holds the extra experience needed to leave level i + 1 and the towers and items that crossing it
 * unlocks. Every static member reads m_Instance, which is set in Awake, so an instance must have
 * woken first. Writing CurrentExperience saves the total and compares the level before and after.
 * For every threshold crossed it gathers the unlocked towers and items and unlocks any Google Play
 * Game Services achievements. It then logs analytics and raises PlayerLeveledUp. The unlock checks
 * scan the same crossed entries plus the always-unlocked lists.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelUnlockables
{
	public float m_ExperienceNeededToUnlock;
	public SiegecraftTowerType[] m_UnlockedTowers;
	public ItemType [] m_UnlockedItems;
	public string m_GameCenterAchievementToUnlock = null;
	public string m_GooglePlayGameServicesAchievementToUnlock = null;
}

public class ExperienceManager : MonoBehaviour 
{
	public static ExperienceManager m_Instance;
	
	private const string EXPERIENCE_PLAYER_PREFS_KEY = "PprefsExperienceSiegecraftTD";
	
	public LevelUnlockables [] m_LevelUnlockables;
	
	public SiegecraftTowerType [] m_AlwaysUnlockedTowers;
	public ItemType [] m_AlwaysUnlockedItems;
	
	public static event System.Action<int, int, List<SiegecraftTowerType>, List<ItemType>> PlayerLeveledUp;
	private static void PlayerLeveledUpEvent(int a_PreviousLevel, int a_NewLevel, List<SiegecraftTowerType> a_TowersUnlocked, List<ItemType> a_ItemsUnlocked) { if (PlayerLeveledUp != null) { PlayerLeveledUp(a_PreviousLevel, a_NewLevel, a_TowersUnlocked, a_ItemsUnlocked); } }
	
	/// <summary>
	/// A level's lower bound is the upper bound of the level below it. With thresholds [100, 200,
	/// 300], level 1 starts at 0 and level 2 at 100, and any level of 4 or more returns 600.
	/// </summary>
	public static float GetMinExperienceForLevel(int a_Level)
	{
		if (a_Level > m_Instance.m_LevelUnlockables.Length) {
			return GetMaxExperienceForLevel(m_Instance.m_LevelUnlockables.Length);
		}
		
		return GetMaxExperienceForLevel(a_Level - 1);
	}
	
	/// <summary>
	/// Sums the thresholds for levels 1 through a_Level, skipping the -1 returned for out-of-range
	/// levels. With [100, 200, 300], level 2 gives 300, the total at which level 3 begins. Any
	/// a_Level of 4 or more returns float.MaxValue.
	/// </summary>
	public static float GetMaxExperienceForLevel(int a_Level)
	{
		if (a_Level > m_Instance.m_LevelUnlockables.Length) {
			return float.MaxValue;
		}
		
		float totalExp = 0.0f;
		
		for (int i = 1; i <= a_Level; i++)
		{
			float currExp = GetExperienceNeededForLevel(i);
			
			if (currExp >= 0)
			{
				totalExp += currExp;
			}
		}
		
		return totalExp;
	}
	
	public static int GetLevelForExperience(float a_Experience)
	{
		// Each cumulative threshold reached adds one level, and the loop never stops early. With
		// [100, 200, 300], 350 experience passes 100 and 300 but not 600, giving level 3. Any
		// total of 600 or more gives the top level, 4.
		int currLevel = 1;
		float totalExpNeeded = 0.0f;
		
		for (int i = 0; i < m_Instance.m_LevelUnlockables.Length; i++)
		{
			totalExpNeeded += m_Instance.m_LevelUnlockables[i].m_ExperienceNeededToUnlock;
			
			if (a_Experience >= totalExpNeeded)
			{
				currLevel++;
			}
		}
		
		return currLevel;
	}
	
	public static float GetExperienceNeededForLevel(int a_Level)
	{
		LevelUnlockables currRequirements = GetUnlockablesForLevel(a_Level);
		
		if (currRequirements != null)
		{
			return currRequirements.m_ExperienceNeededToUnlock;
		}
		else
		{
			// -1 marks a level with no entry; GetMaxExperienceForLevel skips it.
			return -1.0f;
		}
	}
	
	public static LevelUnlockables GetUnlockablesForLevel(int a_Level)
	{
		// -1 since our list of levels starts a "Level 1"
		a_Level--;
		
		if ((m_Instance != null) && (a_Level >= 0) && (a_Level < m_Instance.m_LevelUnlockables.Length))
		{
			return m_Instance.m_LevelUnlockables[a_Level];
		}
		else
		{
			// Level is out of bounds
			return null;
		}
	}
	
	private void Awake()
	{
		m_Instance = this;
	}
	
	public static float CurrentExperience
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetFloat(EXPERIENCE_PLAYER_PREFS_KEY, 0.0f, false);
		}
		
		set
		{
			// Get last level
			int lastLevel = CurrentLevel;
			
			// CurrentLevel was read above, before this write, because it is derived from the
			// stored value; reading it afterwards would make both levels equal.
			SecurePlayerPrefsiCloud.SetFloat(EXPERIENCE_PLAYER_PREFS_KEY, value);
			
			int newLevel = CurrentLevel;
			
			if (newLevel != lastLevel)
			{
				if (newLevel < lastLevel)
				{
					Debug.LogError("Somehow you just lost levels... was [" + lastLevel + "], now level [" + newLevel + "]...");
				}
				else
				{
					List<SiegecraftTowerType> towersUnlocked = new List<SiegecraftTowerType>();
					List<ItemType> itemsUnlocked = new List<ItemType>();
					string sLog = string.Empty;
					
					// Level Up!
					for (int i = lastLevel - 1; i < (newLevel - 1); i++)
					{
						// i runs over the thresholds just crossed, from lastLevel - 1 up to
						// newLevel - 2. Going from level 1 to level 3 collects entries 0 and 1.
						if ((i >= 0) && (i < m_Instance.m_LevelUnlockables.Length)) {
							for (int j = 0; j < m_Instance.m_LevelUnlockables[i].m_UnlockedTowers.Length; j++)
							{
								towersUnlocked.Add(m_Instance.m_LevelUnlockables[i].m_UnlockedTowers[j]);
								sLog += m_Instance.m_LevelUnlockables[i].m_UnlockedTowers[j] + ", ";
							}
							
							for (int j = 0; j < m_Instance.m_LevelUnlockables[i].m_UnlockedItems.Length; j++)
							{
								itemsUnlocked.Add(m_Instance.m_LevelUnlockables[i].m_UnlockedItems[j]);
								sLog += m_Instance.m_LevelUnlockables[i].m_UnlockedItems[j] + ", ";
							}
						}
						
							
						if (!string.IsNullOrEmpty(m_Instance.m_LevelUnlockables[i].m_GooglePlayGameServicesAchievementToUnlock))
						{
							GoogleGamesBinding.DoUnlockAchievement(m_Instance.m_LevelUnlockables[i].m_GooglePlayGameServicesAchievementToUnlock);
						}
					}
					
					Debug.Log("You just leveled up from lvl" + lastLevel + " up to lvl" + newLevel + ", and unlocked towers [" + sLog + "]!");
					
					if (Google.analytics != null) {
						Google.analytics.logPageView("/SiegecraftTD v1.0.3 Level Up " + lastLevel + " - " + newLevel);
						Google.analytics.logEvent("/SiegecraftTD v1.0.3", "Game", "LevelUp", "Level Up " + lastLevel + " - " + newLevel, newLevel);
					}
					
					PlayerLeveledUpEvent(lastLevel, newLevel, towersUnlocked, itemsUnlocked);
				}
			}
		}
	}
	
	public static int CurrentLevel
	{
		get
		{
			return GetLevelForExperience(CurrentExperience);
		}
	}
	
	
	
	public static bool IsTowerTypeUnlocked(SiegecraftTowerType a_Type)
	{		
		foreach(SiegecraftTowerType type in m_Instance.m_AlwaysUnlockedTowers)
		{
			if(a_Type == type)
			{
				return true;
			}
		}
		
		// Only entries below CurrentLevel - 1 are crossed thresholds, so a level 1 player gets
		// nothing beyond m_AlwaysUnlockedTowers.
		for (int i = 0; i < CurrentLevel - 1; i++)
		{
			for (int j = 0; j < m_Instance.m_LevelUnlockables[i].m_UnlockedTowers.Length; j++)
			{
				if (m_Instance.m_LevelUnlockables[i].m_UnlockedTowers[j] == a_Type)
				{
					return true;
				}
			}
		}
		
		Debug.LogWarning("!!! Tower of type [" + a_Type + "] has not yet been unlocked, or it has no unlocking data! Not letting you use it. !!!");
		
		return false;
	}
	
	public static bool IsItemTypeUnlocked(ItemType a_Type)
	{
		foreach(ItemType type in m_Instance.m_AlwaysUnlockedItems)
		{
			if(a_Type == type)
			{
				return true;
			}
		}
		
		for (int i = 0; i < CurrentLevel - 1; i++)
		{
			for (int j = 0; j < m_Instance.m_LevelUnlockables[i].m_UnlockedItems.Length; j++)
			{
				if (m_Instance.m_LevelUnlockables[i].m_UnlockedItems[j] == a_Type)
				{
					return true;
				}
			}
		}
		
		Debug.LogWarning("!!! Item of type [" + a_Type + "] doesn't have any unlocking data - not letting you use it. !!!");
		
		return false;
	}
}
