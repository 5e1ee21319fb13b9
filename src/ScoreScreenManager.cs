/*
 * Drives the end-of-level score screen: it computes the run's score, records high score,
 * completion and perfect flags, adds experience, and then animates the results. The entry point is
 * ShowScoreScreen. It chooses the victory or failure panel, then InitialiseScoreScreen computes
 * everything and fills the labels, and ScoreScreenTweensFinished starts the animations. Those
 * animations are an experience-bar fill with rising pitch and level-up fireworks, a total-score
 * count-up, an endless cross-fade through the score detail groups, and a button fade-in. Around
 * that, share buttons capture a screenshot and post it through Facebook or Twitter, and a friends
 * leaderboard list is built from Google Play Games scores. Every static event handler the class
 * subscribes is removed again in OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScoreScreenManager : MonoBehaviour
{
 #region variables
	public GameObject m_Root;
	public bool m_PlayTweensDebug = false;
	
	public GameObject m_VictoryParent;
	public GameObject m_FailureParent;
	
	public FireworksParticlesManager m_FireworksManager;
	public AudioClip m_LevelUpAudioClip;
	public bool m_PlayLevelUpParticleSystem = false;
	public float m_LevelUpParticleSystemTimer;
	
	public AudioSource m_ExperienceGainAudioSource;
	public scrGui_BarGraph m_ExperienceBar;
	public I18nUILabelPrefixSuffix m_CurrentLevelLabel;
	/// <summary>
	/// True when the current level has no further tower unlock; the experience bar is then
	/// collapsed to a single value and the coroutine stops moving it.
	/// </summary>
	private bool m_IsMaxLevel = false;
	public I18nUILabelPrefixSuffix m_TotalScoreLabel;
	public GameObject m_NextUnlockParent;
	public UISprite m_NextTowerUnlockSprite;
	/// <summary>
	/// Pitch of the looping experience sound rises linearly from m_MinPitch to m_MaxPitch over
	/// m_PitchSpeedGainTime seconds; with the defaults 1, 3 and 2 the pitch is 2 after one second
	/// and holds at 3 from two seconds on.
	/// </summary>
	public float m_MinPitch = 1.0f;
	public float m_MaxPitch = 3.0f;
	public float m_PitchSpeedGainTime = 2f;
	/// <summary>
	/// The fill duration scales between these bounds by the fraction of the level's maximum
	/// experience gained, as computed in StartShowingThisLevelInfo.
	/// </summary>
	public float m_MinExperienceGainTime = 1f;
	public float m_MaxExperienceGainTime = 3f;
	public GameObject[] m_ObjectsToEnableOnTowerUnlock;
	
	public UISprite m_HighscoreSprite;
	public UISprite m_PerfectSprite;
	public UISprite m_PerfectSpriteGold;
	
	
	public Transform m_FadingParentTransform;
	/// <summary>
	/// One widget array per child of m_FadingParentTransform, filled by InitialiseFadeScoreDetails
	/// and indexed by the fade index; it stays null if the score details were never initialised.
	/// </summary>
	private UIWidget[][] m_FadingParentWidgets;
	private int m_CurrentFadeIndex = 0; // 0 is total score, so the emphasis is on showing this level's score
	private bool m_CurrentlyFading = false;
	
	public I18nUILabelPrefixSuffix m_GoldRemainingLabel;
	public UILabel m_GoldRemainingScoreLabel;
	
	public I18nUILabelPrefixSuffix m_NumLizardsKilledLabel;
	public UILabel m_NumLizardsKilledScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersBuiltLabel;
	public UILabel m_NumTowersBuiltScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersUpgradedLabel;
	public UILabel m_NumTowersUpgradedScoreLabel;
	public I18nUILabelPrefixSuffix m_NumTowersSoldLabel;
	public UILabel m_NumTowersSoldScoreLabel;
	
	public UILabel m_DifficultyLabel;
	public UILabel m_DifficultyMultiplierLabel;
	
	public UIWidget[] m_ButtonWidgets;
	public GameObject m_ReplayButtonParent;
	public GameObject m_ContinueButtonParent;
	
	public Transform m_ProgressBarTransform;
	public ParticleSystem m_ExperienceGainParticleSystem;
	
	private bool m_GameWon = false;
	private bool m_PerfectWin = false;
	private float m_ExperienceGained = 0;
	private int m_ScoreAchieved = 0;
	
	
	
	/* Screenshot sharing */
	public ScreenshotTaker m_ScreenshotTaker;
	
	/* Kamcord */
	public GameObject m_VideoParent;
	public UITexture m_VideoScreenshotImage;
	
	/* Facebook */
	private bool m_FacebookIsUploading;
	
	public GameObject m_FacebookButtonParent;
	public GameObject m_FacebookLoadingParent;
	public GameObject m_FacebookCompleteParent;
	
	/* Twitter */
	private bool m_TwitterIsUploading;
	
	public GameObject m_TwitterButtonParent;
	public GameObject m_TwitterLoadingParent;
	public GameObject m_TwitterCompleteParent;
	
	/* Game Centre High Scores */
	public UIDraggablePanel m_DragPanel;
	public UIGrid m_DragPanelGrid;
	public GameObject m_NotSignedInToGameCenterParent;
	public GameObject m_NoFriendsParent;
	public GameObject m_NoScoresAtThisLevelParent;
	public GameObject m_ChallengeFriendsParent;
	public SingleLevelGameCenterPlayerDetails m_PlayerToClone;
	/// <summary>
	/// Rows created by ClonePlayer, kept so DeleteAllClonedPlayers can destroy them before the list
	/// is rebuilt.
	/// </summary>
	private List<SingleLevelGameCenterPlayerDetails> m_ClonedPlayers = new List<SingleLevelGameCenterPlayerDetails>();
	public Color m_MyScoreColor = Color.yellow;
	public ChooseGameCenterFriendsForChallenge m_ChallengeFriendsChooser;
	public GameObject m_ScoreParent;
	public GameObject m_SocialParent;
	public float m_ScoreParentYOffset = -45f;
	public UIPanel m_FriendsScrollPanel;
	// public values for the panel size if the challenge friends button is invisible (not on level step?)
	public float m_BiggerYValue = -210f; 
	public float m_BiggerYSize = 515f;
 #endregion
 
 #region class methods
	/// <summary>
	/// Starts with the whole screen and both navigation buttons hidden so nothing shows until
	/// ShowScoreScreen; each share button starts visible with its loading and complete states
	/// hidden.
	/// </summary>
	void Awake()
 	{
		m_ReplayButtonParent.SetActive(false);
		m_ContinueButtonParent.SetActive(false);
		
		m_Root.SetActive(false);
		
		
		m_FacebookButtonParent.SetActive(true);
		m_FacebookLoadingParent.SetActive(false);
		m_FacebookCompleteParent.SetActive(false);
		
		m_TwitterButtonParent.SetActive(true);
		m_TwitterLoadingParent.SetActive(false);
		m_TwitterCompleteParent.SetActive(false);
	}
	
	// Use this for initialization
	void Start ()
	{
		// check for very low quality, remove parents and resize
		if(JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
		{
			// On the low quality level the social panel is removed and the score panel is moved to
			// m_ScoreParentYOffset to fill the freed space.
			m_SocialParent.SetActive(false);
			
			Vector3 tempLocalPosition = m_ScoreParent.transform.localPosition;
			tempLocalPosition.y = m_ScoreParentYOffset;
			m_ScoreParent.transform.localPosition = tempLocalPosition;
		}
	}
	
	/// <summary>
	/// Static events hold delegates to this component, so every handler the class may have added is
	/// removed here; removing one that was never added has no effect.
	/// </summary>
	void OnDestroy()
	{
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
		
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
		TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
		TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
		
		GoogleGamesManager.OnLeaderboardScoresLoaded -= OnGoogleGamesLevelScoresLoaded;
		
		KamcordManager.OnThumbnailAvailable -= ThumbnailAvailable;
	}
	
	private void SetButtonAlpha(float a_Alpha)
	{
		// Clamped because the button fade passes raw progress values; null entries in the array
		// are skipped.
		a_Alpha = Mathf.Clamp01(a_Alpha);
		foreach(UIWidget w in m_ButtonWidgets)
		{
			if(w != null)
			{
				w.alpha = a_Alpha;
			}
		}
	}
	
	private void ContinueOnClick()
	{
		Debug.Log ("Score Screen Continue Pressed");
		// The static flag is set before the scene load so it is already in place when the main
		// menu scene starts.
		MainMenuScreenManager.m_LoadStraightToLevelSelect = true;
		JALVIBEXApplication.LoadLevelThroughBlank("scMainMenu");
	}
	
	private void ReplayOnClick()
	{
		Debug.Log ("Score Screen Replay Pressed");
		if(scrAudioSequencer.Instance != null)
		{
			// Level music is restarted before the current scene is reloaded through the blank
			// scene.
			scrAudioSequencer.Instance.PlayLevelMusic();
		}
		JALVIBEXApplication.LoadLevelThroughBlank(JALVIBEXApplication.loadedLevelName);
	}
	
	public void PlayScoreScreenTweens()
	{
		// The root must be active before initialisation, because the coroutines started later
		// cannot run on an inactive object.
		m_Root.SetActive(true);
		
		InitialiseScoreScreen();
		ScoreScreenTweensFinished();
	}
	
	private void InitialiseScoreScreen()
	{
		// The scoring, progress saving and experience gain run only when there is no async game
		// data; otherwise score and experience keep their previous values and the fade widgets
		// stay unbuilt.
		if(GameLevelAsyncManager.m_AsyncGameData == null)
		{
			// Perfect means no life was lost since the round started.
			m_PerfectWin = GameControl.GetPlayerLife() == GameControl.GetRoundStartPlayerLife();
			
			// Worked example: 20 lives with none lost gives 500 + 2000; 300 gold adds 1500, 2 mana
			// shards 100, 150 kills 300, 8 towers built 800, 5 upgrades 500, and 1 tower lost
			// subtracts 1000, for 4700, which doubles to 9400 on hard.
			float scoreAchieved = GameControl.GetPlayerLife()*25f;
			if(!SuperWeaponManager.HasWeaponBeenUsed)
			{
				scoreAchieved = scoreAchieved;
			}
			
			if(m_PerfectWin)
			{
				// has no deaths, will have perfected this level
				scoreAchieved += 2000;
			}
			
			scoreAchieved += GameControl.GetResourceVal(0) * 5; // gold added to score
			scoreAchieved += GameControl.GetResourceVal(1) * 50; // mana shards added to score
			scoreAchieved += StatTracker.m_Instance.m_UnitsKilled.Count * 2; // lizards killed added to score
			scoreAchieved += StatTracker.m_Instance.m_TowersBuilt.Count * 100; // number of towers built added to score
			scoreAchieved += StatTracker.m_Instance.m_NumTowerUpgrades * 100; // number of towers upgraded added to the score
			
			scoreAchieved += StatTracker.m_Instance.m_TowersDestroyed.Count * -1000; // number of towers lost negative to the score
			
			if(LevelSelectScreenManager.m_IsLevelHard)
			{
				scoreAchieved *= 2;
			}
			else
			{
				scoreAchieved *= 1f;
			}
			
			// Rounded, then floored at 0, so heavy tower losses can never produce a negative
			// score.
			m_ScoreAchieved = Mathf.RoundToInt(scoreAchieved);
			if(m_ScoreAchieved < 0)
			{
				m_ScoreAchieved = 0;
			}
			
			if(LevelSelectScreenManager.m_LevelToLoad != null)
			{
				Kamcord.SetLevelAndScore(LevelSelectScreenManager.m_LevelToLoad.LevelName, m_ScoreAchieved);
			}
			
			ShowFriendsOnThisLevel();
			
			m_HighscoreSprite.gameObject.SetActive(false);
			// The record and the high-score sprite are updated only when this score is strictly
			// greater than the stored one.
			if(LevelSelectScreenManager.m_LevelToLoad != null && LevelSelectScreenManager.m_LevelToLoad.LevelHighScore < m_ScoreAchieved)
			{
				LevelSelectScreenManager.m_LevelToLoad.LevelHighScore = m_ScoreAchieved;
				m_HighscoreSprite.gameObject.SetActive(true);
			}
			
			// At most one perfect sprite shows: the plain one on easy, the gold one on hard.
			m_PerfectSprite.gameObject.SetActive(m_PerfectWin && !LevelSelectScreenManager.m_IsLevelHard);
			m_PerfectSpriteGold.gameObject.SetActive(m_PerfectWin && LevelSelectScreenManager.m_IsLevelHard);
			
			if(LevelSelectScreenManager.m_LevelToLoad != null)
			{
				// The experience amount comes from the level itself, using win state, lives left
				// against lives at round start, and waves reached against total waves.
				m_ExperienceGained = LevelSelectScreenManager.m_LevelToLoad.GetExperienceToAdd(m_GameWon, GameControl.GetPlayerLife(), GameControl.GetRoundStartPlayerLife(), SpawnManager.GetCurrentWave(), SpawnManager.GetTotalWave());
				Debug.Log("Game complete - adding experience! Won = [" + m_GameWon + "], perfect = [" + m_PerfectWin + "]. Experience to add = [" + m_ExperienceGained + "]");
				
				// Endless levels count as complete even when the game was lost.
				if(m_GameWon || LevelSelectScreenManager.m_LevelToLoad.m_IsEndless)
				{
					LevelSelectScreenManager.m_LevelToLoad.LevelIsComplete = true;
				}
				
				if(m_PerfectWin)
				{
					if(LevelSelectScreenManager.m_IsLevelHard)
					{
						LevelSelectScreenManager.m_LevelToLoad.LevelIsCompletePerfectHard = true;
						GoogleGamesBinding.DoUnlockAchievement("ACHIEVEMENT_ID_PERFECT_HARD"); // Perfect win hard
						GoogleGamesBinding.DoUnlockAchievement("ACHIEVEMENT_ID_PERFECT_ANY"); // Perfect win on any leve, either diff
					}
					else
					{
						LevelSelectScreenManager.m_LevelToLoad.LevelIsCompletePerfectEasy = true;
						GoogleGamesBinding.DoUnlockAchievement("ACHIEVEMENT_ID_PERFECT_ANY"); // Perfect win on any leve, either diff
					}
				}
			}
			else
			{
				Debug.LogWarning("Level to load is null! Can't add experience! Won = [" + m_GameWon + "], perfect = [" + m_PerfectWin + "].");
				m_ExperienceGained = 0;
			}

			// This adds the experience to the stored total; the experience coroutine later derives
			// the pre-gain value by subtracting m_ExperienceGained, so it must run before
			// StartShowingThisLevelInfo.
			InitialiseExperienceBarAndAddExperience();
			InitialiseFadeScoreDetails();
		}
		
		// The breakdown labels recompute each component from the same sources as the score but
		// without the difficulty multiplier, which is shown separately below.
		m_GoldRemainingLabel.IntValue = GameControl.GetResourceVal(0);
		int goldScore = Mathf.RoundToInt(GameControl.GetResourceVal(0) * 5);
		// Non-negative values get a "+" prefix, and N0 adds the culture's group separators, so
		// 1500 shows as "+1,500".
		m_GoldRemainingScoreLabel.text = (goldScore >= 0 ? "+" : string.Empty) + goldScore.ToString("N0");

		m_NumLizardsKilledLabel.IntValue = StatTracker.m_Instance.m_UnitsKilled.Count;
		int numLizardsScore = Mathf.RoundToInt(StatTracker.m_Instance.m_UnitsKilled.Count * 2);
		m_NumLizardsKilledScoreLabel.text = (numLizardsScore >= 0 ? "+" : string.Empty) + numLizardsScore.ToString("N0");

		m_NumTowersBuiltLabel.IntValue = StatTracker.m_Instance.m_TowersBuilt.Count;
		int towersBuiltScore = Mathf.RoundToInt(StatTracker.m_Instance.m_TowersBuilt.Count * 100);
		m_NumTowersBuiltScoreLabel.text = (towersBuiltScore >= 0 ? "+" : string.Empty) + towersBuiltScore.ToString("N0");
		
		m_NumTowersUpgradedLabel.IntValue = StatTracker.m_Instance.m_NumTowerUpgrades;
		int towersUpgradedScore = Mathf.RoundToInt(StatTracker.m_Instance.m_NumTowerUpgrades * 100);
		m_NumTowersUpgradedScoreLabel.text = (towersUpgradedScore >= 0 ? "+" : string.Empty) + towersUpgradedScore.ToString("N0");
		
		m_NumTowersSoldLabel.IntValue = StatTracker.m_Instance.m_TowersDestroyed.Count;
		int towersSoldScore = Mathf.RoundToInt(StatTracker.m_Instance.m_TowersDestroyed.Count * -1000);
		// Towers lost are always zero or negative: zero shows a "-" prefix, while a negative value
		// keeps its own minus sign, so one lost tower shows as "-1,000".
		m_NumTowersSoldScoreLabel.text = (towersSoldScore == 0 ? "-" : towersSoldScore < 0 ? string.Empty : "+") + towersSoldScore.ToString("N0");

		if(LevelSelectScreenManager.m_IsLevelHard)
		{
			m_DifficultyLabel.text = "Hard Difficulty:";
			// The text mirrors the multipliers applied to the score above, formatted with two
			// decimals.
			m_DifficultyMultiplierLabel.text = "X" + 2.0f.ToString("N2");
		}
		else
		{
			m_DifficultyLabel.text = "Easy Difficulty:";
			m_DifficultyMultiplierLabel.text = "X" + 1.0f.ToString("N2");
		}
		
		// The total starts at 0 and is counted up by ShowScoreUpdateOverTime, and the buttons
		// start invisible for ShowScoreScreenButtons.
		m_TotalScoreLabel.IntValue = 0;
		
		SetButtonAlpha(0);
		
		m_ExperienceGainParticleSystem.enableEmission = false;

		m_VideoParent.SetActive(false);
		// If a thumbnail path already exists the handler runs at once; otherwise it waits for the
		// event, which OnDestroy unsubscribes.
		if(KamcordManager.ThumbnailPath != null)
		{
			ThumbnailAvailable();
		}
		else
		{
			KamcordManager.OnThumbnailAvailable += ThumbnailAvailable;
		}
	}
	
	void ThumbnailAvailable()
	{
	}
	
	void SetThumbnailTexture(Texture2D a_Thumbnail)
	{
		m_VideoScreenshotImage.mainTexture = a_Thumbnail;
	}
	
	/// <summary>
	/// Caches the widgets under each child of the fading parent; child 0 starts fully visible and
	/// all others start hidden, which matches a fade index of 0.
	/// </summary>
	private void InitialiseFadeScoreDetails()
	{
		int count = m_FadingParentTransform.GetChildCount();
		m_FadingParentWidgets = new UIWidget[count][];
		
		for(int i = 0; i < count; i++)
		{
			Transform t = m_FadingParentTransform.GetChild(i);
			// A missing child leaves a null slot, which FadeScoreDetailsInAndOut treats as nothing
			// to fade.
			if(t != null)
			{
				UIWidget[] widgets = t.GetComponentsInChildren<UIWidget>();
				
				foreach(UIWidget w in widgets)
				{
					if(w != null)
					{
						if(i == 0)
						{
							w.alpha = 1;
						}
						else
						{
							w.alpha = 0;
						}
					}
				}
				
				m_FadingParentWidgets[i] = widgets;
			}
		}
	}
	
	private void StartShowingThisLevelInfo()
	{
		// Worked example: a gain of 50 against a level maximum of 200 is 0.25, so with the
		// defaults 1 and 3 the duration is 1 + 0.25 * 2 = 1.5 seconds. Because experience has
		// already been added, the maximum used is for the level after the gain.
		float duration = m_MinExperienceGainTime;
		float percentOfExperienceGained = m_ExperienceGained / ExperienceManager.GetMaxExperienceForLevel(ExperienceManager.CurrentLevel);
		duration += percentOfExperienceGained * (m_MaxExperienceGainTime - m_MinExperienceGainTime);
		
		ShowExperienceGain(duration);
		
		// The score count-up uses the same duration, so the score and the experience bar finish
		// together.
		StartCoroutine(ShowScoreUpdateOverTime(m_ScoreAchieved, duration));
		
		m_CurrentFadeIndex = 0;
		ShowFirstFadeIndexImmediately();
	}
	
	private void ShowExperienceGain(float a_Duration)
	{
		StartCoroutine(ShowExperienceGainCoroutine(a_Duration));
	}
	
	/// <summary>
	/// Animates the bar from the pre-gain experience to the current total over a_Duration, moving
	/// the particle emitter to the bar's end and raising the pitch of the looping sound each frame.
	/// Time advances by the time keeper's f_realDeltaTime. Both branches always finish by snapping
	/// the bar to its final range and value.
	/// </summary>
	private IEnumerator ShowExperienceGainCoroutine(float a_Duration)
	{
		float experienceAfter = ExperienceManager.CurrentExperience;
		// The pre-gain value is rebuilt by subtracting the gain from the stored total, since
		// InitialiseExperienceBarAndAddExperience has already added it.
		float experienceBefore = experienceAfter - m_ExperienceGained;
		
		int levelAfter = ExperienceManager.CurrentLevel;
		int levelBefore = ExperienceManager.GetLevelForExperience(experienceBefore);
		
		float maxXPAfter = ExperienceManager.GetMaxExperienceForLevel(levelAfter);
		float maxXPBefore = ExperienceManager.GetMaxExperienceForLevel(levelBefore);
		float minXPAfter = ExperienceManager.GetMinExperienceForLevel(levelAfter);
		float minXPBefore = ExperienceManager.GetMinExperienceForLevel(levelBefore);
		
		Vector3 localPos = m_ExperienceGainParticleSystem.transform.localPosition;
		// The emitter's x is taken from the progress bar's x scale, so it sits at the filled end
		// of the bar.
		localPos.x = m_ProgressBarTransform.localScale.x;
		m_ExperienceGainParticleSystem.transform.localPosition = localPos;
		m_ExperienceGainParticleSystem.enableEmission = true;
		
		m_CurrentLevelLabel.IntValue = levelBefore;
		bool showingLevelAfter = true;
		
		// start audio
		float currentPitch = m_MinPitch;
		float pitchPercentage = 0f;
		float pitchDifference = m_MaxPitch - m_MinPitch;
		
		m_ExperienceGainAudioSource.pitch = currentPitch;
		m_ExperienceGainAudioSource.loop = true;
		m_ExperienceGainAudioSource.volume = AudioHelper.SFXVolume;
		m_ExperienceGainAudioSource.mute = AudioHelper.SFXIsMuted;
		m_ExperienceGainAudioSource.Play();
		
		if(levelAfter > levelBefore)
		{
			Debug.Log("You have levelled up over this experience gain!");
			// The time is split in proportion to experience: with 180 before, a level maximum of
			// 200 and a gain of 50, 20 / 50 = 0.4 of the time fills the old level, which is 0.6 s
			// of 1.5 s, and the remaining 0.9 s fills the new level from its minimum.
			float experienceGainedOnBeforeLevel = maxXPBefore - experienceBefore;
			float percentageOfExperienceGainedBeforeLevelUp = experienceGainedOnBeforeLevel / m_ExperienceGained;
			float durationOfBeforeLevelUp = a_Duration * percentageOfExperienceGainedBeforeLevelUp;
			
			float timeElapsed = 0;
			float totalPercentComplete = 0;
			float percentCompleteBefore = 0;
			float percentCompleteAfter = 0;
			float shownExperience = experienceBefore;
			
			// Cleared so the first frame past the split point performs the level-up switch exactly
			// once.
			showingLevelAfter = false;
			
			while(timeElapsed < a_Duration)
			{
				totalPercentComplete = timeElapsed / a_Duration;
				
				if(totalPercentComplete < percentageOfExperienceGainedBeforeLevelUp)
				{
					percentCompleteBefore = timeElapsed / durationOfBeforeLevelUp;
					
					shownExperience = Mathf.Lerp(experienceBefore, maxXPBefore, percentCompleteBefore);
					
					if(!m_IsMaxLevel)
					{
						m_ExperienceBar.CurrValue = Mathf.RoundToInt(shownExperience);
					}
				}
				else
				{
					// Runs once, on the first frame past the split: it re-ranges the bar to the
					// new level, updates the label and fires the level-up effects.
					if(!showingLevelAfter)
					{
						if(!m_IsMaxLevel)
						{
							m_ExperienceBar.rangeMin = minXPAfter;
							m_ExperienceBar.rangeMax = maxXPAfter;
							m_ExperienceBar.CurrValue = 0;
						}
						
						Debug.Log("Bing! Levelled up!");
						m_CurrentLevelLabel.IntValue = levelAfter;
						showingLevelAfter = true;
						
						DoPlayerLevelledUp();
						
						// The unlockables are indexed as level minus one, the same as in
						// InitialiseExperienceBarAndAddExperience; with no towers to unlock at the
						// new level, the bar is pinned at the new level's minimum from here on.
						LevelUnlockables unlockedNextLevel = ExperienceManager.m_Instance.m_LevelUnlockables[levelAfter - 1];
						if(unlockedNextLevel == null || unlockedNextLevel.m_UnlockedTowers == null || unlockedNextLevel.m_UnlockedTowers.Length == 0)
						{
							m_IsMaxLevel = true;
						}
						
						if(m_IsMaxLevel)
						{
							m_ExperienceBar.rangeMin = minXPAfter;
							m_ExperienceBar.rangeMax = minXPAfter;
							m_ExperienceBar.CurrValue = minXPAfter;
						}
					}
					
					// Progress within the new level runs from 0 at the split point to 1 at
					// a_Duration.
					percentCompleteAfter = (timeElapsed - durationOfBeforeLevelUp) / (a_Duration - durationOfBeforeLevelUp);
					shownExperience = Mathf.Lerp(minXPAfter, experienceAfter, percentCompleteAfter);
					
					if(!m_IsMaxLevel)
					{
						m_ExperienceBar.CurrValue = Mathf.RoundToInt(shownExperience);
					}
				}
				
				localPos.x = m_ProgressBarTransform.localScale.x;
				m_ExperienceGainParticleSystem.transform.localPosition = localPos;
				
				//! AUDIO !
				pitchPercentage = Mathf.Clamp01(timeElapsed / m_PitchSpeedGainTime);
				currentPitch = m_MinPitch + (pitchPercentage * pitchDifference);
				m_ExperienceGainAudioSource.pitch = currentPitch;
				
				timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
				yield return null;
			}
		}
		else
		{
			float timeElapsedB = 0f;
			float percentCompleteB = 0f;
			// No level change: a single lerp across the whole duration.
			while(timeElapsedB < a_Duration)
			{
				percentCompleteB = timeElapsedB / a_Duration;
				if(!m_IsMaxLevel)
				{
					m_ExperienceBar.CurrValue = Mathf.RoundToInt(Mathf.Lerp(experienceBefore, experienceAfter, percentCompleteB));
				}
				
				localPos.x = m_ProgressBarTransform.localScale.x;
				m_ExperienceGainParticleSystem.transform.localPosition = localPos;
				
				//! AUDIO !
				pitchPercentage = Mathf.Clamp01(timeElapsedB / m_PitchSpeedGainTime);
				currentPitch = m_MinPitch + (pitchPercentage * pitchDifference);
                m_ExperienceGainAudioSource.pitch = currentPitch;

				
				timeElapsedB += scrTimeKeeper.Instance.f_realDeltaTime;
				yield return null;
			}
		}
		
		//! AUDIO !
		m_ExperienceGainAudioSource.loop = false;
		
		// Covers a level-up whose loop ended before any frame crossed the split point, so the
		// level-up effects still fire once.
		if(!showingLevelAfter)
		{
			DoPlayerLevelledUp();
		}
		
		m_CurrentLevelLabel.IntValue = levelAfter;
		
		// Snaps to the exact final state, since the loops stop short of 100 percent.
		if(!m_IsMaxLevel)
		{
			m_ExperienceBar.rangeMin = minXPAfter;
			m_ExperienceBar.rangeMax = maxXPAfter;
			m_ExperienceBar.CurrValue = Mathf.RoundToInt(experienceAfter);
		}
		
		m_ExperienceGainParticleSystem.enableEmission = false;
	}
	
	/// <summary>
	/// Starts the fireworks, enables the tower-unlock objects and plays the level-up clip; called
	/// once per level-up by the experience coroutine.
	/// </summary>
	private void DoPlayerLevelledUp()
	{
		m_FireworksManager.StartSpawning();
		ShowTowerUnlocked();
		NGUITools.PlaySound(m_LevelUpAudioClip);
	}
	
	private void ShowFirstFadeIndexImmediately()
	{
		// Passing ShowNextFadeIndex as the callback makes each fade schedule the next one after a
		// 1 second pause, so the detail groups cycle for as long as the object lives.
		StartCoroutine(ShowNextFadeIndexDelayed(0f, new System.Action(ShowNextFadeIndex)));
	}
	
	private void ShowNextFadeIndexImmediately()
	{
		// Advances one step with no callback, so the cycle is not continued.
		StartCoroutine(ShowNextFadeIndexDelayed(0f, null));
	}
	
	private void ShowNextFadeIndex()
	{
		StartCoroutine(ShowNextFadeIndexDelayed(1f, new System.Action(ShowNextFadeIndex)));
	}
	
	private IEnumerator ShowNextFadeIndexDelayed(float a_Delay, System.Action a_CompleteCallback)
	{
		// If a fade is already running this request is dropped, and its callback is dropped with
		// it.
		if(m_CurrentlyFading) {yield break;}
		
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));
		
		int prevFadeIndex = m_CurrentFadeIndex;
		m_CurrentFadeIndex ++;
		
		// The index wraps to 0 after the last child; with no children the index is 0, the check
		// below fails, and nothing fades.
		if(m_CurrentFadeIndex >= m_FadingParentTransform.GetChildCount())
		{
			m_CurrentFadeIndex = 0;
		}
		
		if(m_CurrentFadeIndex < m_FadingParentTransform.GetChildCount())
		{
			StartFadingScoreDetails(prevFadeIndex, m_CurrentFadeIndex, 1f, a_CompleteCallback);
		}
		
	}
	private void StartFadingScoreDetails(int a_PrevIndex, int a_NewIndex, float a_Duration, System.Action a_CompleteCallback)
	{
		// Checked again because another fade may have started during the delay.
		if(!m_CurrentlyFading)
		{
			StartCoroutine(FadeScoreDetailsInAndOut(a_PrevIndex, a_NewIndex, a_Duration, a_CompleteCallback));
		}
	}
	
	/// <summary>
	/// Cross-fades two detail groups over a_Duration, holding m_CurrentlyFading for the whole run
	/// and invoking the callback only after the flag is cleared, so a callback that starts the next
	/// fade is not blocked.
	/// </summary>
	private IEnumerator FadeScoreDetailsInAndOut(int a_PrevIndex, int a_NewIndex, float a_Duration, System.Action a_CompleteCallback)
	{
		m_CurrentlyFading = true;
		
		UIWidget[] prevWidgets = null;
		UIWidget[] newWidgets = null;
		
		// Out-of-range indices, or an unbuilt cache, leave that side null, and it is skipped.
		if(m_FadingParentWidgets != null && a_PrevIndex >= 0 && a_PrevIndex < m_FadingParentWidgets.Length)
		{
			prevWidgets = m_FadingParentWidgets[a_PrevIndex];
		}
		
		if(m_FadingParentWidgets != null && a_NewIndex >= 0 && a_NewIndex < m_FadingParentWidgets.Length)
		{
			newWidgets = m_FadingParentWidgets[a_NewIndex];
		}
		
		float timeElapsed = 0f;
		float percentComplete = 0f;
		float fadeOutPercentComplete = 0f;
		float fadeInPercentComplete = 0f;
		
		while(timeElapsed < a_Duration)
		{
			percentComplete = timeElapsed / a_Duration;
			
			// With an overlap of 1.75 the fade-out finishes at about 57 percent and the fade-in
			// starts at about 43 percent. At 50 percent, for example, the old group is at alpha
			// 0.125 and the new one at 0.125.
			float fadeOverlap = 1.75f;
			
			fadeOutPercentComplete = percentComplete * fadeOverlap;
			fadeOutPercentComplete = Mathf.Clamp01(fadeOutPercentComplete);
			
			fadeInPercentComplete = percentComplete - (1f - (1f / fadeOverlap)); fadeInPercentComplete *= fadeOverlap; // if fadeOverlap == 2, fadein doesnt start till  50% to fade out
			fadeInPercentComplete = Mathf.Clamp01(fadeInPercentComplete);
			
			if(prevWidgets != null)
			{
				foreach(UIWidget widget in prevWidgets)
				{
					if(widget != null)
					{
						widget.alpha = 1f - fadeOutPercentComplete;
					}
				}
			}
			
			if(newWidgets != null)
			{
				foreach(UIWidget widget in newWidgets)
				{
					if(widget != null)
					{
						widget.alpha = fadeInPercentComplete;
					}
				}
			}
			
			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		
		// The final alphas are forced to exact values, because the loop never reaches percent 1.
		if(prevWidgets != null)
		{
			foreach(UIWidget widget in prevWidgets)
			{
				if(widget != null)
				{
					widget.alpha = 0;
				}
			}
		}
		
		if(newWidgets != null)
		{
			foreach(UIWidget widget in newWidgets)
			{
				if(widget != null)
				{
					widget.alpha = 1;
				}
			}
		}
		
		m_CurrentlyFading = false;
		
		if(a_CompleteCallback != null)
		{
			a_CompleteCallback();
		}
	}
	
	private void ScoreScreenTweensFinished()
	{
		// The experience fill, score count-up and detail fade start together with the button
		// fade-in.
		StartShowingThisLevelInfo();
		StartCoroutine(ShowScoreScreenButtons());
	}
	
	private IEnumerator ShowScoreScreenButtons()
	{
		float totalDuration = 1f;
		float timeElapsed = 0f;
		float percentComplete = 0f;
		
		// The buttons are activated first so the alpha ramp from 0 to 1 over one second is
		// visible.
		m_ReplayButtonParent.SetActive(true);
		m_ContinueButtonParent.SetActive(true);
		
		while(timeElapsed < totalDuration)
		{
			percentComplete = timeElapsed / totalDuration;
			
			SetButtonAlpha(percentComplete);
			
			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			
			yield return null;
		}
		
		SetButtonAlpha(1);
	}
	
	/// <summary>
	/// Public entry point: it records the result, which the experience calculation and the share
	/// text use, and shows the matching panel before initialising and animating.
	/// </summary>
	public void ShowScoreScreen(bool a_GameWon)
	{
		Debug.Log("ScoreScreenManager :: ShowScoreScreen");
		
		m_GameWon = a_GameWon;
		
		if(a_GameWon)
		{
			m_VictoryParent.SetActive(true);
			m_FailureParent.SetActive(false);
		}
		else
		{
			m_FailureParent.SetActive(true);
			m_VictoryParent.SetActive(false);
		}
		
		PlayScoreScreenTweens();
	}
	
	private IEnumerator ShowScoreUpdateOverTime(float a_Score, float a_Duration)
	{
		float timeElapsed = 0;
		float percentComplete = 0;
		
		while(timeElapsed < a_Duration)
		{
			percentComplete = timeElapsed / a_Duration;
			
			// Counts up from 0 to the score, rounded each frame; the exact value is set after the
			// loop.
			int currentScore = Mathf.RoundToInt(Mathf.Lerp(0f, a_Score, percentComplete));
			
			m_TotalScoreLabel.IntValue = currentScore;
			
			
			
			timeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			yield return null;
		}
		
		m_TotalScoreLabel.FloatValue = a_Score;
	}
	
	/// <summary>
	/// Adds the gained experience to the stored total and sets the bar to the pre-gain state for
	/// the coroutine to animate from. The max-level flag is assumed first and cleared only when the
	/// current level has an unlockable tower whose prefab is found; in that case its icon is shown
	/// as the next unlock.
	/// </summary>
	private void InitialiseExperienceBarAndAddExperience()
	{
		float initialExperience = ExperienceManager.CurrentExperience;
		
		int currentLevel = ExperienceManager.CurrentLevel;
		float maxExperienceForLevel = ExperienceManager.GetMaxExperienceForLevel(currentLevel);
		float minExperienceForLevel = ExperienceManager.GetMinExperienceForLevel(currentLevel);
		
		ExperienceManager.CurrentExperience += m_ExperienceGained;
		
		m_CurrentLevelLabel.IntValue = currentLevel;
		
		m_NextUnlockParent.SetActive(false);
		
		m_IsMaxLevel = true;
		
		// The entry for a level sits at index level minus one; level 0 and levels at or past the
		// array length fall to the warning and count as max level.
		if(ExperienceManager.m_Instance != null && ExperienceManager.m_Instance.m_LevelUnlockables != null && currentLevel > 0 && currentLevel < ExperienceManager.m_Instance.m_LevelUnlockables.Length)
		{
			LevelUnlockables unlockedNextLevel = ExperienceManager.m_Instance.m_LevelUnlockables[currentLevel-1];
			
			if(unlockedNextLevel != null && unlockedNextLevel.m_UnlockedTowers != null && unlockedNextLevel.m_UnlockedTowers.Length > 0)
			{
				UnitTower t = TowerPrefabManager.GetTowerOfType(unlockedNextLevel.m_UnlockedTowers[0]);
				
				if(t != null)
				{
					m_NextUnlockParent.SetActive(true);
					m_IsMaxLevel = false;
					m_NextTowerUnlockSprite.spriteName = t.m_IconImageName;
				}
				else
				{
					Debug.LogWarning("Couldnt find tower prefab for tower type [" + unlockedNextLevel.m_UnlockedTowers[0] + "].");
				}
			}
			else
			{
				Debug.LogWarning("Unlockables for level [" + currentLevel + "] are null, or have no towers! [" + unlockedNextLevel + "].");
			}
		}
		else
		{
			Debug.LogWarning("Experience manager is null or level unlockables is null or current level is out of range. Experience = [" + ExperienceManager.m_Instance + "], current level = [" + currentLevel + "].");
		}
		
		// At max level the bar is collapsed to the level minimum, so it shows no progress.
		if(m_IsMaxLevel)
		{
			m_ExperienceBar.rangeMin = minExperienceForLevel;
			m_ExperienceBar.rangeMax = minExperienceForLevel;
			m_ExperienceBar.CurrValue = minExperienceForLevel;
		}
		else
		{
			m_ExperienceBar.rangeMin = minExperienceForLevel;
			m_ExperienceBar.rangeMax = maxExperienceForLevel;
			m_ExperienceBar.CurrValue = Mathf.RoundToInt(initialExperience);
		}
	}
	
	private void ShowTowerUnlocked()
	{
		foreach(GameObject g in m_ObjectsToEnableOnTowerUnlock)
		{
			if(g != null)
			{
				g.SetActive(true);
			}
		}
	}
	
	private void OnCycleScoreClicked()
	{
		
	}
	
	private void ShareOnFacebook()
	{
		// A second press while a share is in progress is ignored. Otherwise the loading state is
		// shown, and the flow either posts directly, first requests publish permission, or first
		// logs in.
		if(!m_FacebookIsUploading)
		{
			m_FacebookIsUploading = true;
			if(m_FacebookLoadingParent != null)
			{
				m_FacebookLoadingParent.SetActive(true);
			}
			
			if(FacebookHelper.IsLoggedIn())
			{
				if(FacebookHelper.HasPermission("publish_stream"))
				{
					Debug.Log("OK to share - sharing now...");
					StartCoroutine(DoShareOnFacebook());
				}
				else
				{
					Debug.Log("Logged in but no share permissions - getting them now...");
					DoReauthoriseForPublish();
				}
			}
			else
			{
				Debug.Log("Not logged in - loggin in to fb now...");
				// These handlers unsubscribe themselves, so each login attempt adds exactly one
				// pair.
				FacebookManager.sessionOpenedEvent += FacebookLoggedIn;
				FacebookManager.loginFailedEvent += FacebookLoginFailed;
				FacebookHelper.LoginWithEmailPermissions();
			}
		}
		else
		{
			Debug.Log("Cant share on facebook now - you are already in the middle of sharing on facebook...");
		}
	}
	
	private void FacebookLoginFailed(string a_Error)
	{
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		
		Debug.Log("Facebook login failed with error [" + a_Error + "].");
		
		// The loading state is cleared so the share button can be used again.
		m_FacebookIsUploading = false;
		m_FacebookLoadingParent.SetActive(false);
	}
	
	private void FacebookLoggedIn()
	{
		FacebookManager.sessionOpenedEvent -= FacebookLoggedIn;
		FacebookManager.loginFailedEvent -= FacebookLoginFailed;
		
		Debug.Log("Logged in to facebook! Now need to request publish permissions...");
		// A fresh login still needs publish permission before posting.
		DoReauthoriseForPublish();
	}
	
	private void DoReauthoriseForPublish()
	{
		Debug.Log("Authorising for publish now!");
		
		// ReauthoriseSucceeded and ReautheriseFailed each remove both handlers, whichever fires.
		FacebookManager.reauthorizationSucceededEvent += ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent += ReautheriseFailed;
		
		FacebookHelper.ReauthoriseWithStandardPublishPermissions(FacebookSessionDefaultAudience.Everyone);
	}
	
	private void ReautheriseFailed(string a_Error)
	{
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
		
		Debug.Log("Reauthorise failed with error [" + a_Error + "].");
		
		m_FacebookIsUploading = false;
		
		if(m_FacebookLoadingParent != null)
		{
			m_FacebookLoadingParent.SetActive(false);
		}
	}
	
	private void ReauthoriseSucceeded()
	{
		FacebookManager.reauthorizationSucceededEvent -= ReauthoriseSucceeded;
		FacebookManager.reauthorizationFailedEvent -= ReautheriseFailed;
		
		Debug.Log("Got publish permissions OK! Sharing now...");
		
		StartCoroutine(DoShareOnFacebook());
	}
	
	private IEnumerator DoShareOnFacebook()
	{
		// A loss is described as abysmal even when no lives were lost, because the win check comes
		// first; a win is perfect or awesome.
		string adjective = "awesome";
		if(!m_GameWon)
		{
			adjective = "abysmal";
		}
		else
		{
			if(m_PerfectWin)
			{
				adjective = "perfect";
			}
		}
		
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		
		// Two frames render with the screenshot camera and logo enabled before the capture, and
		// both are switched off again right after.
		yield return null;
		yield return null;
		
		byte[] imageData = m_ScreenshotTaker.SaveScreenshot(null);
		
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		
		if(imageData != null)
		{
			Debug.Log("Uploading image to facebook... # bytes = [" + imageData.Length + "].");
			Facebook.instance.postImage(imageData, "Check out my " + adjective + " defense in #SiegecraftTD! I scored " + HelperFunctions.FormatScore(m_ScoreAchieved) + ".", FacebookImageUploadComplete);
		}
		else
		{
			Debug.LogWarning("Image data is null - cant upload to facebook!");
			// A missing screenshot reuses the failure handler, which clears the uploading flag and
			// the loading state.
			ReautheriseFailed("ImageDataIsNull");
		}
	}
	
	/// <summary>
	/// Upload callback: it swaps the share button for the complete state, so each result can be
	/// shared once per screen.
	/// </summary>
	private void FacebookImageUploadComplete(string a_String, object a_Object)
	{
		m_FacebookIsUploading = false;
		if(m_FacebookButtonParent != null)
		{
			m_FacebookButtonParent.SetActive(false);
		}
		if(m_FacebookLoadingParent != null)
		{
			m_FacebookLoadingParent.SetActive(false);
		}
		if(m_FacebookCompleteParent != null)
		{
			m_FacebookCompleteParent.SetActive(true);
		}
		
		string logger = "Response for uploading picture! Data: String = [" + a_String + "], Object = [" + a_Object + "].";
		Debug.Log(logger);
		
		HelperFunctions.SharedContentOnSocialMedia();
	}
	
	private static bool TwitterIsLoggedIn()
	{
			return TwitterAndroid.isLoggedIn();
	}
	
	private void ShareOnTwitter()
	{
		if(!m_TwitterIsUploading)
		{
			// Twitter is initialised before the login check and before every share attempt.
			SocialScreenManager.InitialiseTwitter();
			
			m_TwitterIsUploading = true;
			m_TwitterLoadingParent.SetActive(true);
			
			if(TwitterIsLoggedIn())
			{
				StartCoroutine(DoPostOnTwitter());
			}
			else
			{
				// Login handlers unsubscribe themselves; on success the post starts, and on
				// failure the uploading flag is cleared.
				TwitterAndroidManager.loginDidSucceedEvent += TwitterLoginSucceededAndroid;
				TwitterAndroidManager.loginDidFailEvent += TwitterLoginFailed;
				
				TwitterAndroid.showLoginDialog();
			}
		}
		else
		{
			Debug.LogWarning("Cant share on twitter now - you are in the middle of sharing on twitter");
		}
	}
	
	private void TwitterLoginSucceededAndroid(string a_String)
	{
		Debug.Log("Twitter login succeded - android! String is [" + a_String + "]. Posting now...");
		
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
		
		StartCoroutine(DoPostOnTwitter());
	}
	
	private void TwitterLoginFailed(string a_Error)
	{
		Debug.Log("Twitter login FAILED with error [" + a_Error + "]!");
		
		TwitterAndroidManager.loginDidSucceedEvent -= TwitterLoginSucceededAndroid;
		TwitterAndroidManager.loginDidFailEvent -= TwitterLoginFailed;
		
		m_TwitterIsUploading = false;
		
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
	}
	
	private IEnumerator DoPostOnTwitter()
	{
		System.DateTime now = System.DateTime.Now;
		string date = now.ToShortDateString() + "_" + now.ToLongTimeString();
		date = date.Replace("/", "-");
		string path = Application.persistentDataPath + "/Screenshot" + date + ".png";
		
		m_ScreenshotTaker.EnableCamera();
		m_ScreenshotTaker.EnableSCTDLogo();
		
		// Two frames render with the camera and logo on before the capture, as in the Facebook
		// share.
		yield return null;
		yield return null;
		
		byte[] imageData = m_ScreenshotTaker.SaveScreenshot(null);
		
		m_ScreenshotTaker.DisableCamera();
		m_ScreenshotTaker.DisableSCTDLogo();
		
		if(imageData != null)
		{
			string adjective = "awesome";
			if(!m_GameWon)
			{
				adjective = "abysmal";
			}
			else
			{
				if(m_PerfectWin)
				{
					adjective = "perfect";
				}
			}
			
			string twitterPostString = "Check out my " + adjective + " defense in #SiegecraftTD! I scored " + HelperFunctions.FormatScore(m_ScoreAchieved) + ".";
			
			// The request handlers are added only once an image exists, and both
			// TwitterPostSucceeded and TwitterPostFailed remove them.
			TwitterAndroidManager.requestSucceededEvent += TwitterPostSucceededAndroid;
			TwitterAndroidManager.requestFailedEvent += TwitterPostFailed;
			
			TwitterAndroid.postUpdateWithImage(twitterPostString, imageData);
		}
		else
		{
			Debug.LogWarning("Image data is null - cant upload to twitter!");
			TwitterPostFailed("ImageDataIsNull");
		}
	}
	
	/// <summary>
	/// Adapts the event's object parameter to the parameterless success handler.
	/// </summary>
	private void TwitterPostSucceededAndroid(object o)
	{
		TwitterPostSucceeded();
	}
	
	private void TwitterPostSucceeded()
	{
		TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
		TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
		
		m_TwitterIsUploading = false;
		
		if(m_TwitterButtonParent != null)
		{
			m_TwitterButtonParent.SetActive(false);
		}
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
		if(m_TwitterCompleteParent != null)
		{
			m_TwitterCompleteParent.SetActive(true);
		}
		
		HelperFunctions.SharedContentOnSocialMedia();
	}
	
	private void TwitterPostFailed(string a_Error)
	{
		Debug.Log("Twitter post failed with error [" + a_Error + "].");
		
		TwitterAndroidManager.requestSucceededEvent -= TwitterPostSucceededAndroid;
		TwitterAndroidManager.requestFailedEvent -= TwitterPostFailed;
		
		m_TwitterIsUploading = false;
		
		if(m_TwitterLoadingParent != null)
		{
			m_TwitterLoadingParent.SetActive(false);
		}
	}
	
	/// <summary>
	/// Uses the level's own leaderboard ID when one is set, otherwise its group leaderboard ID;
	/// with neither, only a warning is logged.
	/// </summary>
	private void DoChallengeFriends()
	{
		Debug.Log("Showing challenge friends screen...");
		
		string gamecenterID = string.Empty;
		
		if(LevelSelectScreenManager.m_LevelToLoad != null)
		{
			if(!string.IsNullOrEmpty(LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID))
			{
				gamecenterID = LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID;
			}
			else if(!string.IsNullOrEmpty(LevelSelectScreenManager.m_LevelToLoad.m_GameCenterGroupLeaderboardID))
			{
				gamecenterID = LevelSelectScreenManager.m_LevelToLoad.m_GameCenterGroupLeaderboardID;
			}
		}
		
		if(!string.IsNullOrEmpty(gamecenterID))
		{
			m_ChallengeFriendsChooser.ShowFriendsToChallengeForLeaderboardID(gamecenterID, m_ScoreAchieved);	
		}
		else
		{
			Debug.LogWarning("Unable to challenge friends because there is no game center ID attached to this level!");
		}
	}
	
	private void ShowFriendsOnThisLevel()
	{
		// Old rows are destroyed first, so rebuilding never duplicates entries.
		DeleteAllClonedPlayers();
		
		UpdatePlayersList();
	}
	
	/// <summary>
	/// Hides the challenge button and enlarges the scroll panel's clip area, using y for its centre
	/// and w for its height, to fill the freed space. Any exception from the panel is caught so the
	/// list update continues.
	/// </summary>
	void DisableChallengeFriendsButton()
	{
		m_ChallengeFriendsParent.SetActive(false);	
		try
		{
			Vector4 myClipRange = m_FriendsScrollPanel.clipRange;
			myClipRange.y = m_BiggerYValue;
			myClipRange.w = m_BiggerYSize;
			m_FriendsScrollPanel.clipRange = myClipRange;
			m_FriendsScrollPanel.Refresh();
		}
		catch(System.Exception)
		{
			// om nom nom nom
		}
	}
	
	private void UpdatePlayersList()
	{
		// The sign-in check is skipped in the editor, so the leaderboard request path can run
		// there.
		if(!Application.isEditor && !GoogleGamesBinding.GetIsSignedIn()) 
		{
			// player is not signed in to game center - cant view highscores :(
			// Show popup: "Need to be logged in to Game Center to view high scores" (With an ok button)
			m_NotSignedInToGameCenterParent.SetActive(true);
			m_NoFriendsParent.SetActive(false);
			m_NoScoresAtThisLevelParent.SetActive(false);
			DisableChallengeFriendsButton();
		}
		else
		{
			// player is signed in to gamecenter, good! either show no friends on this level, or show all the ones i can see :)
			UpdatePlayersListAndroid();
		}
	}
	
	/// <summary>
	/// Resets every status panel, then requests up to 25 all-time friend scores for this level; the
	/// results arrive through OnGoogleGamesLevelScoresLoaded, and the handler is removed in
	/// OnDestroy.
	/// </summary>
	private void UpdatePlayersListAndroid()
	{
		m_NoFriendsParent.SetActive(false);
		m_NoScoresAtThisLevelParent.SetActive(false);
		m_NotSignedInToGameCenterParent.SetActive(false);
		DisableChallengeFriendsButton();
		
		GoogleGamesManager.OnLeaderboardScoresLoaded += OnGoogleGamesLevelScoresLoaded;
		
		if(LevelSelectScreenManager.m_LevelToLoad != null)
		{
			GoogleGamesBinding.DoLoadTopScores(LevelSelectScreenManager.m_LevelToLoad.m_GooglePlayGamesLeaderboardID, GoogleGamesBinding.TimeSpan.ALL_TIME, GoogleGamesBinding.LeaderboardCollection.FRIENDS_COLLECTION, 25, false);
		}
		else
		{
			Debug.LogWarning("Level to load is null - cannot get leaderboard scores!");
		}
	}
	
	void OnGoogleGamesLevelScoresLoaded(int a_StatusCode, List<GoogleLeaderboard> a_GoogleLeaderboards, List<GoogleLeaderboardScore> a_GoogleScores, int a_MoreResultsIndex)
	{	
		if(a_GoogleLeaderboards != null && a_GoogleLeaderboards.Count > 0)
		{
			GoogleLeaderboard l = a_GoogleLeaderboards[0];
			
			// Only results whose first leaderboard matches this level's leaderboard ID are shown;
			// anything else is logged and ignored.
			if(l.GetLeaderboardId() == LevelSelectScreenManager.m_LevelToLoad.m_GooglePlayGamesLeaderboardID)
			{
			
				if(a_GoogleScores != null && a_GoogleScores.Count != 0)
				{
					Debug.Log("You have scores! Adding all [" + a_GoogleScores.Count + "] scores now to the score screen!");

					m_NoFriendsParent.SetActive(false);
					m_NoScoresAtThisLevelParent.SetActive(false);
					m_NotSignedInToGameCenterParent.SetActive(false);
				
					// foreach a player, clone him
					foreach(GoogleLeaderboardScore a_Score in a_GoogleScores)
					{
						SingleLevelGameCenterPlayerDetails pDetails = ClonePlayer();
						
						// The player's own stored entry gets one translated tag when its raw score
						// is higher than this run's score, and a different tag otherwise.
						if(a_Score.GetScoreHolder().GetPlayerId() == GoogleGamesBinding.GetCurrentPlayerId())
						{
							string sTag = string.Empty;
							if(m_ScoreAchieved < a_Score.GetRawScore())
							{
								sTag = I18nManager.GetTranslatedString("ZZZZNewTag13-05-31.MyHighscore");
							}
							else
							{
								sTag = I18nManager.GetTranslatedString("ZZZZNewTag13-05-31.OldHighscore");
							}
							pDetails.Initialise(a_Score, true, sTag);
						}
						else
						{
							pDetails.Initialise(a_Score, false, null);
						}
					}
				
					// always add the current score after!
					GameCenterScore gScore = new GameCenterScore(new Dictionary<string, object>());
					gScore.value = m_ScoreAchieved;
					gScore.formattedValue = HelperFunctions.FormatScore(m_ScoreAchieved);
					
					GameCenterPlayer gPlayer = new GameCenterPlayer();
					gPlayer.playerId = GameCenterBinding.playerIdentifier();
					gPlayer.displayName = I18nManager.GetTranslatedString("ZZZZNewTag13-05-31.ThisScore");
					
					SingleLevelGameCenterPlayerDetails pLocalDetails = ClonePlayer();
					pLocalDetails.Initialise(gPlayer, gScore, true);
				
					pLocalDetails.SetNameTextColor(m_MyScoreColor);
				
					// The grid is repositioned and the panel reset, so the new rows are laid out
					// and scrolled to the start.
					m_DragPanelGrid.Reposition();
					m_DragPanelGrid.repositionNow = true;
					m_DragPanel.ResetPosition();
				}
				else
				{
					// With no friend scores, only the "no scores at this level" panel shows.
					Debug.Log("No scores for this level!");
					// if no scores, show display that says "only score on this level"
					m_NoScoresAtThisLevelParent.SetActive(true);
					m_NotSignedInToGameCenterParent.SetActive(false);
					m_NoFriendsParent.SetActive(false);
				}
			}
			else
			{
				Debug.LogWarning("Score Screen just got some scores for leaderboard [" + l.GetLeaderboardId() + "], but only cares about [" + LevelSelectScreenManager.m_LevelToLoad.m_GooglePlayGamesLeaderboardID + "]. Ignoring.");
			}
		}
		else
		{
			Debug.LogWarning("Just got a google games score loaded with leaderboards being null or empty in score screen!");	
		}
	}
	
	SingleLevelGameCenterPlayerDetails ClonePlayer()
	{
		// The template is cloned under the grid; its local scale and position are reset because
		// re-parenting keeps the world transform. Each clone is tracked so DeleteAllClonedPlayers
		// can remove it.
		GameObject clonedPlayer = Instantiate(m_PlayerToClone.gameObject) as GameObject;
		clonedPlayer.transform.parent = m_DragPanelGrid.transform;
		clonedPlayer.transform.localScale = Vector3.one;
		clonedPlayer.transform.localPosition = Vector3.zero;
		clonedPlayer.SetActive(true);
		
		SingleLevelGameCenterPlayerDetails d = clonedPlayer.GetComponent<SingleLevelGameCenterPlayerDetails>();
		m_ClonedPlayers.Add(d);
		
		return d;
	}
	
	void DeleteAllClonedPlayers()
	{
		// Rows that were already destroyed compare equal to null and are skipped, and the list is
		// emptied afterwards.
		foreach(SingleLevelGameCenterPlayerDetails p in m_ClonedPlayers)
		{
			if(p != null)
			{
				Destroy(p.gameObject);
			}
		}
		
		m_ClonedPlayers.Clear();
	}
	
	void SignInToGameCenter()
	{
		// Authenticates only when Game Center is available and the player is not yet
		// authenticated; otherwise it only logs.
		if(GameCenterBinding.isGameCenterAvailable())
		{
			if(!GameCenterBinding.isPlayerAuthenticated())
			{
				Debug.Log("Now authenticating the player with GameCenter...");
				GameCenterBinding.authenticateLocalPlayer();
			}
			else
			{
				Debug.Log("Player is already authenticated with Game Center - player = [" + GameCenterBinding.playerIdentifier() + " - " + GameCenterBinding.playerAlias() + "].");
			}
		}
	}
	/// <summary>
	/// Signs the user in to GPG.
	/// </summary>
	void SignInToGPG()
	{
		// Starts sign-in only when not already signed in; otherwise it logs the current player.
		if(!GoogleGamesBinding.GetIsSignedIn())
		{
			Debug.Log("now logging in to GPG...");
			GoogleGamesBinding.DoSignIn();	
		}
		else
		{
			Debug.Log("Player is already signed in to GPG - player = [" + GoogleGamesBinding.GetCurrentPlayerId() + " - " + GoogleGamesBinding.GetCurrentPlayerDisplayName() + "].");
		}
	}
 #endregion
}
