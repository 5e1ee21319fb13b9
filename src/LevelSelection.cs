/*
 * Runs one node on the level-select map. When the node is enabled it reads the saved state of its
 * LevelLoadData to decide whether the node shows, whether its unlock path animates or appears at
 * once, and which particles and perfect icons appear. It also finds Game Center friends whose
 * scores stop at this level and passes them to LevelSelectionPerfectIcons, and it reloads that
 * list when the ranking managers raise their data events. LevelLoadData stores each level's
 * completion, high score and flags in SecurePlayerPrefsiCloud under keys built from its
 * leaderboard or level ID. It also reports new high scores and works out the experience earned
 * from a game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelSelection : MonoBehaviour 
{
	/// <summary>
	/// This is what gets shown or hidden by the lock state. If it is left unassigned, OnEnable sets
	/// it to the parent object, or to this object when there is no parent.
	/// </summary>
	public GameObject m_ParentGameobject;
	public LevelSelectScreenManager m_Manager;
	public LevelLoadData m_LevelLoadData;
	public GameObject m_CurrentLevelParticlesParent;
	public LevelSelectionPerfectIcons m_LevelSelectionIcons;
	public LevelSelectionUnlockPath m_UnlockPath;
	public LevelSelection m_PreviousLevel;
	/// <summary>
	/// GetFriendsOnThisLevel leaves out friends who already have a score on this level, so they are
	/// shown only on the furthest level they have reached.
	/// </summary>
	public LevelSelection m_NextLevel;
	
	/// <summary>
	/// This is the real time before which an event only pushes the pending reload later. Starting
	/// at -1 lets the first event start a reload.
	/// </summary>
	private float m_TimeUntilNextFriendReload = -1.0f;
	
	private bool CanDoLevelOnClick
	{
		get
		{
			return LevelSelectCameraControl.HasScrolledTooFar == false;
		}
	}
	
	/// <summary>
	/// These handlers are removed again in OnDisable, so each enable adds exactly one subscription
	/// per event.
	/// </summary>
	void OnEnable()
	{
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived += ShowFriendsOnThisLevel;
		GameCenterAsyncRankingManager.NewScoreDataReceived += ShowFriendsOnThisLevel;
		
		if (m_ParentGameobject == null)
		{
			if (transform.parent != null)
				m_ParentGameobject = transform.parent.gameObject;
			else
				m_ParentGameobject = gameObject;
		}
		// LevelIsUnlocked is true only when every level in m_LevelsRequiredToUnlock is complete,
		// so an empty list means the level is unlocked.
		if (m_LevelLoadData.LevelIsUnlocked == false)
		{
			m_ParentGameobject.SetActive(false);
			m_LevelSelectionIcons.m_LevelNameParent.SetActive(false);
			HidePathImmediately();
		}
		else
		{
			m_ParentGameobject.SetActive(true);
			
			// If m_LevelNameParent has no UILabel, GetComponentInChildren returns null and setting
			// text throws. The catch swallows that exception, the name stays unset, and setup goes
			// on.
			try
			{
				if (m_LevelSelectionIcons.m_LevelNameLabel != null)
				{
					m_LevelSelectionIcons.m_LevelNameLabel.text = m_LevelLoadData.LevelName;
				}
				else
				{
					m_LevelSelectionIcons.m_LevelNameParent.GetComponentInChildren<UILabel>().text = m_LevelLoadData.LevelName;
				}
			}
			catch
			{
				//it failed, ignore it!
			}
			
			// The first enable after unlocking plays the path animation and saves the seen flag.
			// Every later enable shows the path at once.
			if (m_LevelLoadData.LevelHasBeenSeen == false)
			{
				ShowUnlockAnimation();
				m_LevelLoadData.LevelHasBeenSeen = true;
			}
			else
			{
				ShowPathImmediately();
			}
		}
		
		
		// This runs for locked levels too, so the particles follow only the completion flag.
		if (m_LevelLoadData.LevelIsComplete == false)
		{
			m_CurrentLevelParticlesParent.SetActive(true);
		}
		else
		{
			m_CurrentLevelParticlesParent.SetActive(false);
		}
		
		// The hard block runs after the easy block, so a hard perfect turns the easy icon on even
		// when the easy flag is not set. In both blocks, either branch of the completion check
		// turns the icon off.
		if (m_LevelSelectionIcons != null)
		{
			if (m_LevelLoadData.LevelIsCompletePerfectEasy == true)
			{
				m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(true);
			}
			else
			{
				if (m_LevelLoadData.LevelIsComplete == true)
				{
					m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(false);
				}
				else
					m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(false);
			}
			
			if (m_LevelLoadData.LevelIsCompletePerfectHard == true)
			{
				//show both - because if you can hard perfect, then easy is already done too
				m_LevelSelectionIcons.m_EasyPerfectParent.SetActive(true);
				m_LevelSelectionIcons.m_HardPerfectParent.SetActive(true);
			}
			else
			{
				if (m_LevelLoadData.LevelIsComplete == true)
				{
					m_LevelSelectionIcons.m_HardPerfectParent.SetActive(false);
				}
				else
					m_LevelSelectionIcons.m_HardPerfectParent.SetActive(false);
			}
			
			// This draws friend photos at once from the data already cached, without the
			// five-second delay used for event refreshes.
			DoShowFriendsOnThisLevel();
		}
	}
	
	void OnDisable()
	{
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived -= ShowFriendsOnThisLevel;
		GameCenterAsyncRankingManager.NewScoreDataReceived -= ShowFriendsOnThisLevel;
	}
	
	/// <summary>
	/// Returns the friends whose scores have been retrieved, who have a positive score here and who
	/// have none on m_NextLevel. A direct leaderboard ID takes priority. Otherwise the group
	/// leaderboard is used, and one level's score is taken out of the combined value and context by
	/// the group index. If both IDs are empty, no friend qualifies. Example: 1200 here and 0 next
	/// means the friend is included; 1200 here and 300 next means the friend is skipped.
	/// </summary>
	List<GameCenterPlayer> GetFriendsOnThisLevel()
	{
		List<GameCenterPlayer> allFriends = GameCenterAsyncGameManager.GetAllGameCenterFriendsData();
		List<GameCenterPlayer> friendsOnLevel = new List<GameCenterPlayer>();
		// A null friend list is treated as an empty one.
		if (allFriends == null)
			allFriends = new List<GameCenterPlayer>();
		foreach (GameCenterPlayer player in allFriends)
		{
			if (player == null)
				continue;
			if (GameCenterAsyncRankingManager.PlayerScoresHaveBeenRetrieved(player.playerId) == false)
				continue;
			
			bool hasThisScore = false;
			if (string.IsNullOrEmpty(m_LevelLoadData.m_GameCenterLeaderboardID) == false)
			{
				GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(player.playerId, m_LevelLoadData.m_GameCenterLeaderboardID);
				if (score != null &&
				    score.value > 0)
				{
					hasThisScore = true;
				}
			}
			else if (string.IsNullOrEmpty(m_LevelLoadData.m_GameCenterGroupLeaderboardID) == false)
			{
				GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(player.playerId, m_LevelLoadData.m_GameCenterGroupLeaderboardID);
				if (score != null &&
				    score.value > 0)
				{
					long value = HelperFunctions.GetSingleScoreFromContextValue(score.value, score.context, m_LevelLoadData.m_GameCenterGroupLeaderboardIndex);
					if (value > 0)
					{
						hasThisScore = true;
					}
				}
			}
			
			if (hasThisScore == false)
				continue;
			
			bool hasNextScore = false;
			// With no next level set, every friend who has a positive score here is included.
			if (m_NextLevel != null)
			{
				if (string.IsNullOrEmpty(m_NextLevel.m_LevelLoadData.m_GameCenterLeaderboardID) == false)
				{
					GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(player.playerId, m_NextLevel.m_LevelLoadData.m_GameCenterLeaderboardID);
					if (score != null &&
					    score.value > 0)
					{
						hasNextScore = true;
					}
				}
				else if (string.IsNullOrEmpty(m_NextLevel.m_LevelLoadData.m_GameCenterGroupLeaderboardID) == false)
				{
					GameCenterScore score = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(player.playerId, m_NextLevel.m_LevelLoadData.m_GameCenterGroupLeaderboardID);
					if (score != null &&
					    score.value > 0)
					{
						long value = HelperFunctions.GetSingleScoreFromContextValue(score.value, score.context, m_NextLevel.m_LevelLoadData.m_GameCenterGroupLeaderboardIndex);
						if (value > 0)
						{
							hasNextScore = true;
						}
					}
				}
			}
			
			if (hasNextScore == false)
			{
				friendsOnLevel.Add(player);
			}
		}
		
		return friendsOnLevel;
	}
	
	/// <summary>
	/// Debounces event bursts. Every call sets the deadline to five seconds from now, and only a
	/// call made after the previous deadline has passed starts a new coroutine. So a burst of
	/// events gives one reload about five seconds after the last event. Endless levels and offline
	/// devices skip all of this.
	/// </summary>
	void ShowFriendsOnThisLevel()
	{
		// The shared photo counter is reset on every event, even when no reload follows, so the
		// cap of five counts from zero on the next pass.
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;
		if (m_LevelLoadData.m_IsEndless == false && Application.internetReachability != NetworkReachability.NotReachable)
		{
			if (m_TimeUntilNextFriendReload < Time.realtimeSinceStartup)
			{
				m_TimeUntilNextFriendReload = Time.realtimeSinceStartup + 5.0f;
				StartCoroutine(ReloadFriendsDataOnThisLevelDelayed());
			}
			else
			{
				m_TimeUntilNextFriendReload = Time.realtimeSinceStartup + 5.0f;
			}
		}
	}
	
	/// <summary>
	/// Waits frame by frame until the deadline has passed, and later events can move that deadline,
	/// then refreshes once. go is captured because Unity's overloaded null check turns true once
	/// the object is destroyed, which ends the loop with no refresh.
	/// </summary>
	IEnumerator ReloadFriendsDataOnThisLevelDelayed()
	{
		GameObject go = gameObject;
		while(go != null &&
		      Time.realtimeSinceStartup < m_TimeUntilNextFriendReload)
		{
			yield return null;
		}
		if (go != null)
		{
			DoShowFriendsOnThisLevel();
		}
	}
	
	void DoShowFriendsOnThisLevel()
	{
		// Reachability is checked again here because OnEnable calls this directly, without going
		// through ShowFriendsOnThisLevel.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			List<GameCenterPlayer> friendsOnLevel = GetFriendsOnThisLevel();
			m_LevelSelectionIcons.ShowFriendsOnThisLevel(friendsOnLevel);
		}
	}
	
	void HidePathImmediately()
	{
		if (m_UnlockPath != null)
		{
			m_UnlockPath.HidePathImmediately();
		}
	}
	
	void ShowUnlockAnimation()
	{
		if (m_UnlockPath != null)
		{
			m_UnlockPath.ShowPathAnimation();
		}
	}
	
	void ShowPathImmediately()
	{
		if (m_UnlockPath != null)
		{
			m_UnlockPath.ShowPathImmediately();
		}
	}
	
	/// <summary>
	/// Hands this node to the manager only while the camera does not report having scrolled too
	/// far.
	/// </summary>
	void LevelOnClick()
	{
		if (CanDoLevelOnClick == true)
			m_Manager.LevelSelected(this);
	}
}

/// <summary>
/// Holds per-level settings edited in the inspector. Its properties read and write this level's
/// saved progress.
/// </summary>
[System.Serializable]
public class LevelLoadData
{
	public LevelSelection[] m_LevelsRequiredToUnlock;
	public string m_LevelNameTag;
	public int m_LevelID;
	public int m_GameCenterGroupLeaderboardIndex;
	public bool m_IsEndless = false;
	
	public string m_SceneToLoad = "Level1-1";
	public string m_GooglePlayGamesLeaderboardID = string.Empty;
	public string m_GameCenterGroupLeaderboardID = string.Empty;
	public string m_GameCenterLeaderboardID = string.Empty;
	public string m_LevelImageName = "j-01";
	public float m_EasyModeHealthMultiplier = 0.7f;
	public float m_EasyModeSpeedMultiplier = 0.9f;
	public float m_EasyModeWaveGoldMultiplier = 1.1f;
	public float m_HardModeHealthMultiplier = 1.0f;
	public float m_HardModeSpeedMultiplier = 1.0f;
	public float m_HardModeWaveGoldMultiplier = 1.0f;
	
	public int m_LevelIndex = -1; //used for gaining experience
	
	public string LevelName { get { return I18nManager.GetTranslatedString(m_LevelNameTag); } }
	
	
	//this is a tag that is unique to this game center user
	public static string GetSecurePlayerPrefsTagForGameCenterID(string a_GameCenterID)
	{
		return "PGC" + a_GameCenterID;
	}
	
	//this is a tag that is unique to this game center user and group, and position in leaderboard
	public static string GetSecurePlayerPrefsTagForGameCenterGroupID(string a_GameCenterGroupID, int a_GroupIndex)
	{
		// Example: group "G" with index 2 gives "PgGC_G_2".
		return "PgGC" + "_" + a_GameCenterGroupID + "_" + a_GroupIndex;
	}
	
	public static string GetSecurePlayerPrefsTagForLevelID(int a_LevelID)
	{
		return "Pprefs_Level" + "_" + a_LevelID;
	}
	
	/// <summary>
	/// Picks the key prefix in the same priority GetFriendsOnThisLevel uses: leaderboard ID, then
	/// group ID with index, then level ID. If any of these IDs changes, the level reads from
	/// different keys and its old progress is not found.
	/// </summary>
	string SecurePlayerPrefsTag
	{
		get
		{
			if (string.IsNullOrEmpty(m_GameCenterLeaderboardID) == false)
			{
				return GetSecurePlayerPrefsTagForGameCenterID(m_GameCenterLeaderboardID);
			}
			else if (string.IsNullOrEmpty(m_GameCenterGroupLeaderboardID) == false)
			{
				return GetSecurePlayerPrefsTagForGameCenterGroupID(m_GameCenterGroupLeaderboardID, m_GameCenterGroupLeaderboardIndex);
			}
			return GetSecurePlayerPrefsTagForLevelID(m_LevelID);
		}
	}
	
	string SecurePlayerPrefsLevelCompleteTag { get { return SecurePlayerPrefsTag + "_Complete"; } }
	string SecurePlayerPrefsLevelScoreTag { get { return SecurePlayerPrefsTag + "_ScoreInt"; } }
	string SecurePlayerPrefsLevelHasBeenSeenTag { get { return SecurePlayerPrefsTag + "_BeenSeen"; } }
	
	string SecurePlayerPrefsLevelIsCompletePerfectHard { get { return SecurePlayerPrefsTag + "_PerfectCompleteHard"; } }
	string SecurePlayerPrefsLevelIsCompletePerfectEasy { get { return SecurePlayerPrefsTag + "_PerfectCompleteEasy"; } }
	
	/// <summary>
	/// Reads 0 when nothing is stored. The setter saves and reports the value without comparing it
	/// to the old score, so the caller decides whether it is a new best. Game Center gets context 0
	/// and a callback. Google Play gets the score only while signed in; otherwise the setter just
	/// logs.
	/// </summary>
	public int LevelHighScore
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetInt(SecurePlayerPrefsLevelScoreTag, 0, false);
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt(SecurePlayerPrefsLevelScoreTag, value);
			
			if (string.IsNullOrEmpty(m_GameCenterLeaderboardID) == false)
			{
				GameCenterScoreRetrievalManager.ReportGameCenterScore(m_GameCenterLeaderboardID, value, 0, UpdatePlayerSavedScoresForLevel);
			}
			
			if (string.IsNullOrEmpty(m_GooglePlayGamesLeaderboardID) == false)
			{
				if (GoogleGamesBinding.GetIsSignedIn())
				{
					GoogleGamesBinding.DoSubmitScore(m_GooglePlayGamesLeaderboardID, value);
					Debug.Log("Just submitted score of [" + value + "] to leaderboard [" + m_GooglePlayGamesLeaderboardID + "].");
				}
				else
				{
					Debug.Log("Cant report score of [" + value + "] for leaderboard [" + m_GooglePlayGamesLeaderboardID + "] as you are not signed in!");
				}
			}
		}
	}
	
	/// <summary>
	/// After a successful submit, copies the score into the local ranking cache. It creates an
	/// entry for the local player if none exists, or raises the cached value only when the
	/// submitted value is higher. This lets friend and ranking views see the score without fetching
	/// it again.
	/// </summary>
	void UpdatePlayerSavedScoresForLevel(GameCenterScoreSubmissionRequest a_RequestSubmitted, bool a_Success)
	{
		if (a_Success == true && a_RequestSubmitted != null)
		{
			GameCenterScore currentScore = GameCenterAsyncRankingManager.GetMyScoreForLeaderboardID(a_RequestSubmitted.m_LeaderboardID);
			if (currentScore == null)
			{
				currentScore = new GameCenterScore(new Dictionary<string, object>());
				currentScore.alias = GameCenterBinding.playerAlias();
				currentScore.category = a_RequestSubmitted.m_LeaderboardID;
				currentScore.date = DateTime.UtcNow;
				currentScore.isFriend = true;
				currentScore.playerId = GameCenterBinding.playerIdentifier();
				currentScore.value = a_RequestSubmitted.m_Value;
				currentScore.formattedValue = HelperFunctions.FormatScore(a_RequestSubmitted.m_Value);
				
				GameCenterAsyncRankingManager.AddOrUpdateScore(currentScore);
			}
			else if (a_RequestSubmitted.m_Value > currentScore.value)
			{
				currentScore.value = a_RequestSubmitted.m_Value;
				currentScore.formattedValue = HelperFunctions.FormatScore(a_RequestSubmitted.m_Value);
				
				GameCenterAsyncRankingManager.AddOrUpdateScore(currentScore);
			}
		}
	}
	
	public bool LevelIsComplete
	{
		get
		{
			// Only a stored 1 counts as complete, while the seen and perfect flags accept any
			// positive value.
			return SecurePlayerPrefsiCloud.GetInt(SecurePlayerPrefsLevelCompleteTag, 0, false) == 1;
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt(SecurePlayerPrefsLevelCompleteTag, value ? 1 : 0);
		}
	}
	
	public bool LevelIsUnlocked
	{
		get
		{
			foreach(var lsd in m_LevelsRequiredToUnlock)
			{
				if (lsd.m_LevelLoadData.LevelIsComplete == false)
					return false;
			}
			return true;
		}
	}
	
	public bool LevelHasBeenSeen
	{
		get { return SecurePlayerPrefsiCloud.GetInt(SecurePlayerPrefsLevelHasBeenSeenTag, 0, false) > 0; }
		set { SecurePlayerPrefsiCloud.SetInt(SecurePlayerPrefsLevelHasBeenSeenTag, value ? 1 : 0); }
	}
	
	public bool LevelIsCompletePerfectHard
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetInt(SecurePlayerPrefsLevelIsCompletePerfectHard, 0, false) > 0;
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt(SecurePlayerPrefsLevelIsCompletePerfectHard, value == true ? 1 : 0);
		}
	}
	
	public bool LevelIsCompletePerfectEasy
	{
		get
		{
			return SecurePlayerPrefsiCloud.GetInt(SecurePlayerPrefsLevelIsCompletePerfectEasy, 0, false) > 0;
		}
		set
		{
			SecurePlayerPrefsiCloud.SetInt(SecurePlayerPrefsLevelIsCompletePerfectEasy, value == true ? 1 : 0);
		}
	}
	
	public bool LevelIsCompletePerfectHardOrEasy
	{
		get
		{
			return LevelIsCompletePerfectHard || LevelIsCompletePerfectEasy;
		}
	}
	
	/// <summary>
	/// The base is the experience ExperienceManager needs for level m_LevelIndex + 1. Otherwise the
	/// factor is 0.15 for a win, plus 0.35 times the fraction of lives left on a win, plus 0.15
	/// times the wave fraction. Example: base 1000, a win with 10 of 20 lives on wave 8 of 10 gives
	/// 0.15 + 0.175 + 0.12 = 0.445, so 445. A loss on wave 4 of 10 gives 0.06, so 60.
	/// </summary>
	public float GetExperienceToAdd(bool a_DidWin, int a_NumLivesRemaining, int a_NumLivesStarted, int a_NumWaveFinishedOn, int a_TotalNumWaves)
	{
		if (m_LevelIndex >= 0)
		{
			float totalExperience = ExperienceManager.GetExperienceNeededForLevel(m_LevelIndex + 1);
			
			if (totalExperience >= 0)
			{
				//if they didnt die, then its 105%
				bool didDie = a_NumLivesRemaining == a_NumLivesStarted;
				// This checks the perfect flags as saved, so calling it after the flags for this
				// game are stored sends a perfect win through the formula branch instead of 105%.
				if (a_DidWin == true && didDie == true && LevelIsCompletePerfectHardOrEasy == false)
				{
					return totalExperience * 1.05f;
				}
				else
				{
					//at lone, they will get 15% just for winning
					//however, as they get more lives left, this will go up to 50%
					//and additional 35% for energy left when they win (since if they do better, they maybe had a higher quartz amount at the end, but they MUST win to top out at 50%)
					
					//the next 15%, is based on the amount of waves they completed, they get more for completing less waves - this is so they get a bit more for quartz on the higher level, but still end up more quartz overall by winning on the harder level
					
					float percentLivesLeft = (float)a_NumLivesRemaining / (float)a_NumLivesStarted;
					float percentWavesLeft = (float)a_NumWaveFinishedOn / (float)a_TotalNumWaves;
					
					float lifeLeftExperience = a_DidWin ? percentLivesLeft * 0.35f : 0.0f; //this shoudlnt change - 35% bonus for completing a wave with perfect health
					float waveLeftExperience = percentWavesLeft * 0.15f; //this shoudlnt change - 15% bonus for completing fewer waves
					float winningFactor = (a_DidWin ? 0.15f : 0.0f) + lifeLeftExperience + waveLeftExperience; //15% for winning the level, plus extra for lives left, plus extra for waves finished on
					
					return totalExperience * winningFactor;
				}
			}
			else
			{
				Debug.LogWarning("Total experience needed this level is invalid! Value = [" + totalExperience + "], LevelIndex = [" + m_LevelIndex + "].");
				return 0.0f;
			}
		}
		// This is reached when m_LevelIndex is negative, and it is -1 by default.
		Debug.LogError("Level index is invalid! Cant find experience to add!");
		
		return 0.0f;
	}
}
