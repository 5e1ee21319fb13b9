using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Various functions that we can use in our game that don't really carry
/// the responsibility to be held inside their own classes. If nothing else, this
/// class helps prevent us from ever needing to duplicate code that we know
/// already works.
/// </summary>
public class HelperFunctions
{
	/// <summary>
	/// The player prefs key for indicating whether vibration is enabled.
	/// </summary>
	private const string VIBRATION_PLAYER_PREFS = "PPrefsVibration";

	/// <summary>
	/// The player prefs key for storing Game Center group scores.
	/// </summary>
	private const string GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS = "GameCenterGroupLeaderboard";

	/// <summary>
	/// The player prefs key for storing whether we've submitted an achievement previously.
	/// This is used as a service to the player so that they get an animated UI (and perhaps
	/// sound as well) regarding their achievement being reported to Game Center.
	/// </summary>
	private const string ACHIEVEMENT_COMPLETE_SUBMITTED = "GCAsub";

	/// <summary>
	/// Map/dictionary of tween objects to callback functions.
	/// </summary>
	private static Dictionary<UITweener, Action> m_TweenCallbackDictionary = new Dictionary<UITweener, Action>();

	/// <summary>
	/// Shares content on social media (only Facebook for now).
	/// Not sure if it should be in HelperFunctions, might take out
	/// later, I don't know.
	/// </summary>
	public static void SharedContentOnSocialMedia()
	{
		// Should we ever want to unlock an achievement just by sharing via Facebook.
		GoogleGamesBinding.DoUnlockAchievement("YOUR_SHARER_ACHIEVEMENT_ID");
	}

	/// <summary>
	/// Helper function to create a folder.
	/// Sourced from StackOverflow http://stackoverflow.com/questions/12594540/how-to-create-folder-with-c-sharp
	/// </summary>
	/// <param name="newFolder">New folder.</param>
	public static void CreateFolder(string newFolder)
	{
		// Build the folder path, skipping a trailing file name.
		string[] folderLayers = newFolder.Split('/');
		string folderPathString = string.Empty;

		for(int i = 0 ; i < folderLayers.Length ; i++)
		{
			if(!string.IsNullOrEmpty(folderLayers[i]))
			{
				if(i != folderLayers.Length - 1 || !folderLayers[i].Contains("."))
				{
					folderPathString += "/" + folderLayers[i];
				}
			}

		}

		// Now create the directory.
		Directory.CreateDirectory(folderPathString);
	}

	/// <summary>
	/// Sets the tweens to complete. Used primarily when we're not using iTween anymore, but
	/// our code relies on the final position being set correctly, showing or hiding a GameObject.
	/// </summary>
	/// <param name="tweensToSet">Tweens to set.</param>
	public static void SetAllTweensToComplete(UITweener[] tweensToSet)
	{
		foreach(UITweener tween in tweensToSet)
		{
			if(tween == null)
			{
				continue;
			}
			tween.enabled = false;

			TweenPosition tPos = tween as TweenPosition;

			if(tPos != null)
			{
				// This tween is a position.
				tween.transform.localPosition = tPos.to;
			}
			else
			{
				TweenScale tScale = tween as TweenScale;

				if(tScale != null)
				{
					// This tween is a scale.
					tween.transform.localScale = tScale.to;
				}
				else
				{
					TweenRotation tRot = tween as TweenRotation;

					if(tRot != null)
					{
						// This tween is a rotation.
						tween.transform.localEulerAngles = tRot.to;
					}
					else
					{
						// This tween is something else.

					}
				}
			}
		}
	}

	/// <summary>
	/// Disables the tweens, so they're not playing at all anymore, useful so that we can
	/// reset objects that are animating before they're transitioning to another Scene.
	/// </summary>
	/// <param name="tweensToReset">Tweens to reset.</param>
	public static void DisableTweens(UITweener[] tweensToReset)
	{
		foreach(UITweener tween in tweensToReset)
		{
			if(tween == null)
			{
				continue;
			}
			tween.enabled = false;

			TweenPosition tPos = tween as TweenPosition;

			if(tPos != null)
			{
				// This tween is a position.
				tween.transform.localPosition = tPos.from;
			}
			else
			{
				TweenScale tScale = tween as TweenScale;

				if(tScale != null)
				{
					// This tween is a scale.
					tween.transform.localScale = tScale.from;
				}
				else
				{
					TweenRotation tRot = tween as TweenRotation;

					if(tRot != null)
					{
						// This tween is a rotation.
						tween.transform.localEulerAngles = tRot.from;
					}
					else
					{
						TweenColor tColor = tween as TweenColor;

						if(tColor != null)
						{
							UIWidget uiWidget = tColor.GetComponentInChildren<UIWidget>();

							if(uiWidget != null)
							{
								uiWidget.color = tColor.from;
							}
						}

						TweenAlpha tAlpha = tween as TweenAlpha;

						if(tAlpha != null)
						{
							UIPanel uiPanel = tAlpha.GetComponent<UIPanel>();

							if(uiPanel == null)
							{
								UIWidget uiWidget = tAlpha.GetComponentInChildren<UIWidget>();

								if(uiWidget != null)
								{
									uiWidget.alpha = tAlpha.from;
								}
							}
							else
							{
								uiPanel.alpha = tAlpha.from;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Plays all tweens. Calls a callback function when complete. Useful for when a bunch of UI
	/// elements have to fire off at once, like on 2-star rating or month-completed screens.
	/// </summary>
	/// <param name="tweensToPlay">Tweens to play.</param>
	/// <param name="completeCallback">Complete callback.</param>
	public static void PlayAllTweens(UITweener[] tweensToPlay, Action completeCallback)
	{
		Debug.Log("HelperFunctions :: PlayAllTweens [" + tweensToPlay + "], [" + completeCallback + "].");

		if(tweensToPlay != null)
		{
			bool tweenStarted = false;

			for(int i = 0 ; i < tweensToPlay.Length ; i++)
			{
				if(tweensToPlay[i] == null)
				{
					continue;
				}

				if(!tweenStarted)
				{
					tweenStarted = true;
					m_TweenCallbackDictionary[tweensToPlay[i]] = completeCallback;
					tweensToPlay[i].onFinished -= OnTweenComplete;
					tweensToPlay[i].onFinished += OnTweenComplete;
				}

				tweensToPlay[i].Play(true);
			}

			if(!tweenStarted)
			{
				if(completeCallback != null)
				{
					completeCallback();
				}
			}

			Debug.Log("HelperFunctions :: PlayAllTweens Complete [" + tweenStarted + "].");
		}
		else
		{
			if(completeCallback != null)
			{
				completeCallback();
			}

			Debug.Log("HelperFunctions :: PlayAllTweens Complete [Null Tweens].");
		}
	}

	/// <summary>
	/// Raises the tween complete event.
	/// </summary>
	/// <param name="tween">Tween.</param>
	private static void OnTweenComplete(UITweener tween)
	{
		Debug.Log("HelperFunctions :: OnTweenComplete [" + tween + "].");

		if(m_TweenCallbackDictionary.ContainsKey(tween))
		{
			Action callback = m_TweenCallbackDictionary[tween];
			m_TweenCallbackDictionary.Remove(tween);

			if(callback != null)
			{
				callback();
			}
		}
	}

	/// <summary>
	/// Performs a "punch" on an object, making the object "pop" by increasing (or decreasing) its size and back.
	/// </summary>
	/// <param name="go">The GameObject to perform this effect on.</param>
	/// <param name="scaleAmount">Scale amount.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="ignoreTimeScale">Ignore time scale.</param>
	public static void PunchScaleObject(GameObject go, float scaleAmount, float duration, bool ignoreTimeScale = false)
	{
		iTween.PunchScale(go, go.transform.localScale * scaleAmount, duration, ignoreTimeScale);
	}

	/// <summary>
	/// Performs a "punch" on an object, making the object "pop" by increasing (or decreasing) its size and back. This
	/// method allows us to specify the object's original scale in the event that its scale hasn't been set yet in the
	/// editor.
	/// </summary>
	/// <param name="go">The GameObject to perform this effect on.</param>
	/// <param name="originalScale">The original scale.</param>
	/// <param name="scaleAmount">Scale amount.</param>
	/// <param name="duration">Duration.</param>
	/// <param name="ignoreTimeScale">Ignore time scale.</param>
	public static void PunchScaleObject(GameObject go, float originalScale, float scaleAmount, float duration, bool ignoreTimeScale = false)
	{
		go.transform.localScale = new Vector3(originalScale, originalScale, originalScale);
		PunchScaleObject(go, scaleAmount, duration, ignoreTimeScale);
	}

	/// <summary>
	/// A version of WaitForSeconds that respects Realtime. iOS operates differently,
	/// and this is how we've come up with a workaround from a user on the UnityAnswers
	/// forum.
	/// 
	/// Original forum discussion [http://answers.unity3d.com/questions/491816/waitforseconds-with-timescale-0-ios-issue.html]
	/// </summary>
	/// <param name="a_Seconds">A_ seconds.</param>
	public static IEnumerator WaitForSecondsRealtime(float a_Seconds)
	{
		float startTime = Time.realtimeSinceStartup;
		
		while(Time.realtimeSinceStartup - startTime < a_Seconds)
		{
			yield return null;
		}
	}

	/// <summary>
	/// A version of WaitForSeconds that doesn't respect Realtime. This will evidently
	/// be vastly more accurate, &lt; 1% off of WaitForSecondsRealtime when set below.
	/// Should the user edit the duration of the delay in-game, I'd assume WaitForSeconds is
	/// better, as the the timers given by Time.realtimeSinceStartup would suddenly become
	/// starkly different if the user returns from a pause.
	/// </summary>
	/// <param name="a_Seconds">A_ seconds.</param>
	/// <returns></returns>
	public static IEnumerator WaitForSecondsGameTime(float a_Seconds)
	{
		yield return new WaitForSeconds(a_Seconds);
	}

	/// <summary>
	/// Gets the name of the nice a_scene name.
	/// </summary>
	/// <returns>The nice a_scene name.</returns>
	/// <param name="a_SceneToLoad">A_ scene to load.</param>
	public static string GetNiceSceneName(string a_SceneToLoad)
	{
		if(a_SceneToLoad == "scAsync2Player" ||
			a_SceneToLoad == "scAsync3Player" ||
			a_SceneToLoad == "scAsync4Player")
		{
			return I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.RealmOverview");
		}
		else if(a_SceneToLoad == "scMainMenu" ||
				a_SceneToLoad == "scPreMainMenu" ||
				a_SceneToLoad == "scPrePreMainMenu")
		{
			return I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.MainMenu");
		}
		else if(LevelSelectScreenManager.m_LevelToLoad != null)
		{
			return LevelSelectScreenManager.m_LevelToLoad.LevelName;
		}
		else if(GameLevelAsyncManager.m_AsyncGameData != null && !string.IsNullOrEmpty(GameLevelAsyncManager.m_AsyncGameData.m_ZoneNameBeingPlayed))
		{
			return GameLevelAsyncManager.m_AsyncGameData.m_ZoneNameBeingPlayed;
		}

		return a_SceneToLoad;
	}

	/// <summary>
	/// Gets or sets a value indicating whether vibration is enabled.
	/// </summary>
	/// <value><c>true</c> if vibration enabled; otherwise, <c>false</c>.</value>
	public static bool VibrationEnabled
	{
		get
		{
			return PlayerPrefs.GetInt(VIBRATION_PLAYER_PREFS, 1) == 1;
		}

		set
		{
			PlayerPrefs.SetInt(VIBRATION_PLAYER_PREFS, value == true ? 1 : 0);
		}
	}

	public static void OnHelpClicked()
	{
		string aLink = "http://www.game-help.example/blog/siegecraft-td-help";
		EtceteraAndroid.showWebView(aLink);
	}

	/// <summary>
	/// Properly formats a_ scores and returns a string representing it.
	/// </summary>
	/// <returns>The formatted score.</returns>
	/// <param name="a_Score">A_ score.</param>
	public static string FormatScore(long a_Score)
	{
		// Handle a singular "point".
		if(a_Score == 1)
		{
			return a_Score.ToString("N0") + " " + I18nManager.GetTranslatedString("Scores.Point");
		}

		// Default format, plural of a point.
		return a_Score.ToString("N0") + " " + I18nManager.GetTranslatedString("Scores.Points");
	}

	/// <summary>
	/// Properly submits a 5-score group to a group leaderboard in Game Center.
	/// </summary>
	/// <param name="a_GameCenterGroupLeaderboardID">A_ game center group leaderboard I.</param>
	public static void SubmitGroupScoreToGameCenter(string a_GameCenterGroupLeaderboardID, Action<GameCenterScoreSubmissionRequest, bool> a_Callback)
	{
		int score1 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 0);
		int score2 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 1);
		int score3 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 2);
		int score4 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 3);
		int score5 = GetScoreForGameCenterGroup(a_GameCenterGroupLeaderboardID, 4);

		long aGroupScore = score1 + score2 + score3 + score4 + score5;
		long aContext = GetContextValueFromScores(score1, score2, score3, score4, score5);

		Debug.Log("Submitting score of [" + aGroupScore + "] with context [" + aContext + "] for group leaderboard [" + a_GameCenterGroupLeaderboardID + "].\nScores: [" + score1 + ", " + score2 + ", " + score3 + ", " + score4 + ", " + score5 + "].");
		GameCenterScoreRetrievalManager.ReportGameCenterScore(a_GameCenterGroupLeaderboardID, aGroupScore, aContext, a_Callback);
	}

	/// <summary>
	/// Properly saves off each this individual score at an index that we know should be part of this leaderboard's group.
	/// </summary>
	/// <param name="a_GameCenterGroupLeaderboardID">A_ game center group leaderboard I.</param>
	/// <param name="a_Score">A_ score.</param>
	public static void SaveScoreForGameCenterGroup(string a_GameCenterGroupLeaderboardID, int a_Index, int a_Score)
	{
		SecurePlayerPrefsiCloud.SetInt(GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS + a_GameCenterGroupLeaderboardID + a_Index, a_Score);
	}

	/// <summary>
	/// Gets a score at a specific index that we know is part of this leaderboard's group, so that we can do a leaderboard group
	/// submission later.
	/// </summary>
	/// <returns>The score for game center group.</returns>
	/// <param name="a_GameCenterGroupLeaderboardID">A_ game center group leaderboard I.</param>
	/// <param name="a_Index">A_ index.</param>
	public static int GetScoreForGameCenterGroup(string a_GameCenterGroupLeaderboardID, int a_Index)
	{
		return SecurePlayerPrefsiCloud.GetInt(GAME_CENTER_GROUP_LEADERBOARD_PLAYER_PREFS + a_GameCenterGroupLeaderboardID + a_Index, 0, false);
	}

	/// <summary>
	/// Clamps the long. http://answers.unity3d.com/questions/539450/anyone-have-a-good-long-clamping-script-in-c-fo-u.html
	/// </summary>
	/// <returns>The long.</returns>
	/// <param name="a_Value">A_ value.</param>
	/// <param name="a_Min">A_ minimum.</param>
	/// <param name="a_Max">A_ max.</param>
	public static long ClampLong(long a_Value, long a_Min, long a_Max)
	{
		if(a_Value < a_Min)
		{
			return a_Min;
		}
		else if(a_Value > a_Max)
		{
			return a_Max;
		}

		return a_Value;
	}

	/// <summary>
	/// Gets the context value from scores. We convert the 5 scores into one 64-bit long that Game Center is aware of,
	/// letting them parse these numbers independent of what we, the game, are going to use for these scores.
	/// </summary>
	/// <returns>The context value from scores.</returns>
	/// <param name="a_Score1">A_ score1.</param>
	/// <param name="a_Score2">A_ score2.</param>
	/// <param name="a_Score3">A_ score3.</param>
	/// <param name="a_Score4">A_ score4.</param>
	/// <param name="a_Score5">A_ score5.</param>
	public static long GetContextValueFromScores(long a_Score1, long a_Score2, long a_Score3, long a_Score4, long a_Score5)
	{
		long upperBound = 0x0ffff;

		a_Score1 = ClampLong(a_Score1, 0L, upperBound);
		a_Score2 = ClampLong(a_Score2, 0L, upperBound);
		a_Score3 = ClampLong(a_Score3, 0L, upperBound);
		a_Score4 = ClampLong(a_Score4, 0L, upperBound);
		a_Score5 = ClampLong(a_Score5, 0L, upperBound);

		// Force zero for now, as we do not have the 4th score used in any function.
		a_Score4 = 0L;

		// Add all numbers into one 64-bit number.
		long aMasterNumber = a_Score4;
		aMasterNumber = aMasterNumber << 16;
		aMasterNumber |= a_Score3;
		aMasterNumber = aMasterNumber << 16;
		aMasterNumber |= a_Score2;
		aMasterNumber = aMasterNumber << 16;
		aMasterNumber |= a_Score1;

		return aMasterNumber;
	}

	/// <summary>
	/// Gets an individual score from a contexted value. We use this in order to report comprehensive
	/// Game Center leaderboard data independently of our in-game storage of said data.
	/// http://stackoverflow.com/questions/14296368/unpacking-int64-to-int32
	/// </summary>
	/// <returns>The single score from context value.</returns>
	/// <param name="a_GroupScore">A_ group score.</param>
	/// <param name="a_Context">A_ context.</param>
	/// <param name="a_Index">A_ index.</param>
	public static long GetSingleScoreFromContextValue(long a_GroupScore, long a_Context, int a_Index)
	{
		if(a_Index < 0 || a_Index > 4)
		{
			Debug.LogError("Cannot get score outside of range! Range is from 0-4.");
			return 0L;
		}

		// Define the parts to bitmask off of the context value.
		long upperBound = 0x0ffff;

		// Declare our contexts.
		long score1 = 0L;
		long score2 = 0L;
		long score3 = 0L;
		long score4 = 0L;
		long score5 = 0L;

		// Bitmask off the first 16-bits of the context to grab score1.
		score1 = (a_Context & upperBound);
		a_Context = a_Context >> 16;

		// Bitmask off the second 16-bits of the context to grab score2.
		score2 = (a_Context & upperBound);
		a_Context = a_Context >> 16;

		// Bitmask off the third 16-bits of the context to grab score3.
		score3 = (a_Context & upperBound);
		a_Context = a_Context >> 16;

		// Bitmask off the fourth 16-bits of the context to grab score4.
		score4 = (a_Context & upperBound);

		// Our score group is simple enough, score5 is whatever the difference is among
		// our score group and the sum of scores 1 - 4.
		score5 = a_GroupScore - score1 - score2 - score3 - score4;

		// Return the correct score based on our requested index.
		if(a_Index == 0)
		{
			return score1;
		}
		else if(a_Index == 1)
		{
			return score2;
		}
		else if(a_Index == 2)
		{
			return score3;
		}
		else if(a_Index == 3)
		{
			return score4;
		}
		else
		{
			return score5;
		}
	}

	/// <summary>
	/// Received as a last resort for submitting information to Game Center. The problem is that
	/// we only want to submit a percentage complete for the first time it reaches 100%, not any times after that.
	/// 
	/// http://forum.unity3d.com/threads/32669-How-to-report-an-Achievement-only-the-first-time-it-is-completed
	/// </summary>
	/// <param name="a_AchievementID">A_ achievement I.</param>
	/// <param name="a_PercentComplete">A_ percent complete.</param>
	public static void UpdateGameCenterAchievement(string a_AchievementID, float a_PercentComplete)
	{
		if(string.IsNullOrEmpty(a_AchievementID))
		{
			return;
		}

		bool aDoReport = false;

		if(a_PercentComplete >= 100.0f)
		{
			if(!GetHasSubmittedAchievement(a_AchievementID))
			{
				aDoReport = true;
			}

			SetHasSubmittedAchievement(a_AchievementID, true);
		}
		else
		{
			aDoReport = true;
		}

		if(aDoReport)
		{
			GameCenterBinding.reportAchievement(a_AchievementID, a_PercentComplete);
		}
	}

	/// <summary>
	/// Gets the has submitted achievement.
	/// </summary>
	/// <returns><c>true</c>, if has submitted achievement was gotten, <c>false</c> otherwise.</returns>
	/// <param name="a_AchievementID">A_ achievement I.</param>
	private static bool GetHasSubmittedAchievement(string a_AchievementID)
	{
		return (SecurePlayerPrefsiCloud.GetInt(ACHIEVEMENT_COMPLETE_SUBMITTED + a_AchievementID, 0, false) == 1);
	}

	/// <summary>
	/// Sets the has submitted achievement.
	/// </summary>
	/// <param name="a_AchievementID">A_ achievement I.</param>
	/// <param name="a_Submitted">If set to <c>true</c> a_ submitted.</param>
	private static void SetHasSubmittedAchievement(string a_AchievementID, bool a_Submitted)
	{
		SecurePlayerPrefsiCloud.SetInt(ACHIEVEMENT_COMPLETE_SUBMITTED + a_AchievementID, a_Submitted ? 1 : 0);
	}
}
