// Stand-in for Google Play Games (GoogleGamesBinding/Manager, leaderboards): the player stays signed out; calls are recorded and answered on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleGamesBinding
{
	public enum TimeSpan { DAILY, WEEKLY, ALL_TIME }
	public enum LeaderboardCollection { PUBLIC_COLLECTION, FRIENDS_COLLECTION }

	public static bool GetIsSignedIn()
	{
		return false;
	}

	public static void DoSignIn()
	{
		Debug.Log("GoogleGamesBinding.DoSignIn: not available, sign-in fails");
		ServiceEvents.Post(() => { if (GoogleGamesManager.OnSignInFailed != null) GoogleGamesManager.OnSignInFailed(); });
	}

	public static string GetCurrentPlayerId()
	{
		return null;
	}

	public static string GetCurrentPlayerDisplayName()
	{
		return null;
	}

	public static void DoUnlockAchievement(string a_AchievementId)
	{
		Debug.Log("GoogleGamesBinding.DoUnlockAchievement(" + a_AchievementId + ")");
	}

	public static void DoShowAllAchievements()
	{
		Debug.Log("GoogleGamesBinding.DoShowAllAchievements");
	}

	public static void DoSubmitScore(string a_LeaderboardId, long a_Score)
	{
		Debug.Log("GoogleGamesBinding.DoSubmitScore(" + a_LeaderboardId + ", " + a_Score + ")");
	}

	// Signed out, so no scores: the board comes back empty.
	public static void DoLoadTopScores(string a_LeaderboardId, TimeSpan a_Span, LeaderboardCollection a_Collection, int a_MaxResults, bool a_ForceReload)
	{
		List<GoogleLeaderboard> boards = new List<GoogleLeaderboard> { new GoogleLeaderboard(a_LeaderboardId) };
		List<GoogleLeaderboardScore> scores = new List<GoogleLeaderboardScore>();
		ServiceEvents.Post(() => { if (GoogleGamesManager.OnLeaderboardScoresLoaded != null) GoogleGamesManager.OnLeaderboardScoresLoaded(0, boards, scores, -1); });
	}
}

public static class GoogleGamesManager
{
	public static Action OnSignInSucceeded;
	public static Action OnSignInFailed;
	public static Action OnSignedOut;
	public static Action<int, List<GoogleLeaderboard>, List<GoogleLeaderboardScore>, int> OnLeaderboardScoresLoaded;
}

public class GoogleLeaderboard
{
	private string m_Id;

	public GoogleLeaderboard(string a_Id)
	{
		m_Id = a_Id;
	}

	public string GetLeaderboardId()
	{
		return m_Id;
	}
}

public class GoogleLeaderboardScore
{
	public class ScoreHolder
	{
		private string m_PlayerId;
		private string m_DisplayName;

		public string GetPlayerId()
		{
			return m_PlayerId;
		}

		public string GetDisplayName()
		{
			return m_DisplayName;
		}
	}

	private ScoreHolder m_Holder = new ScoreHolder();
	private long m_RawScore;

	public long GetRawScore()
	{
		return m_RawScore;
	}

	public ScoreHolder GetScoreHolder()
	{
		return m_Holder;
	}
}
