// Stand-in for Google Play Games (GoogleGamesBinding/Manager, leaderboards): signs in a local player, keeps scores and achievements in memory, answers on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GoogleGamesBinding
{
	public enum TimeSpan { DAILY, WEEKLY, ALL_TIME }
	public enum LeaderboardCollection { PUBLIC_COLLECTION, FRIENDS_COLLECTION }

	public const string LOCAL_PLAYER_ID = "gpg:1000001";
	public const string LOCAL_PLAYER_NAME = "LocalPlayer";

	private static bool m_SignedIn = false;
	private static Dictionary<string, long> m_Scores = new Dictionary<string, long>();
	private static List<string> m_Achievements = new List<string>();

	// A fresh device: signed out, no scores or achievements.
	public static void Reset()
	{
		m_SignedIn = false;
		m_Scores.Clear();
		m_Achievements.Clear();
	}

	public static bool GetIsSignedIn()
	{
		return m_SignedIn;
	}

	public static void DoSignIn()
	{
		Debug.Log("GoogleGamesBinding.DoSignIn: signed in as " + LOCAL_PLAYER_NAME);
		m_SignedIn = true;
		ServiceEvents.Post(() => { if (GoogleGamesManager.OnSignInSucceeded != null) GoogleGamesManager.OnSignInSucceeded(); });
	}

	public static string GetCurrentPlayerId()
	{
		return m_SignedIn ? LOCAL_PLAYER_ID : null;
	}

	public static string GetCurrentPlayerDisplayName()
	{
		return m_SignedIn ? LOCAL_PLAYER_NAME : null;
	}

	public static void DoUnlockAchievement(string a_AchievementId)
	{
		Debug.Log("GoogleGamesBinding.DoUnlockAchievement(" + a_AchievementId + ")");
		if (m_SignedIn && !m_Achievements.Contains(a_AchievementId))
		{
			m_Achievements.Add(a_AchievementId);
		}
	}

	public static void DoShowAllAchievements()
	{
		Debug.Log("GoogleGamesBinding.DoShowAllAchievements: unlocked [" + string.Join(", ", m_Achievements) + "]");
	}

	// The player's best score a board is kept.
	public static void DoSubmitScore(string a_LeaderboardId, long a_Score)
	{
		Debug.Log("GoogleGamesBinding.DoSubmitScore(" + a_LeaderboardId + ", " + a_Score + ")");
		long old;
		if (m_SignedIn && (!m_Scores.TryGetValue(a_LeaderboardId, out old) || old < a_Score))
		{
			m_Scores[a_LeaderboardId] = a_Score;
		}
	}

	// Only the local player has scores here: the board holds theirs, if any.
	public static void DoLoadTopScores(string a_LeaderboardId, TimeSpan a_Span, LeaderboardCollection a_Collection, int a_MaxResults, bool a_ForceReload)
	{
		List<GoogleLeaderboard> boards = new List<GoogleLeaderboard> { new GoogleLeaderboard(a_LeaderboardId) };
		List<GoogleLeaderboardScore> scores = new List<GoogleLeaderboardScore>();
		long score;
		if (m_SignedIn && m_Scores.TryGetValue(a_LeaderboardId, out score))
		{
			scores.Add(new GoogleLeaderboardScore(LOCAL_PLAYER_ID, LOCAL_PLAYER_NAME, score));
		}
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

		internal ScoreHolder(string a_PlayerId, string a_DisplayName)
		{
			m_PlayerId = a_PlayerId;
			m_DisplayName = a_DisplayName;
		}

		public string GetPlayerId()
		{
			return m_PlayerId;
		}

		public string GetDisplayName()
		{
			return m_DisplayName;
		}
	}

	private ScoreHolder m_Holder;
	private long m_RawScore;

	internal GoogleLeaderboardScore(string a_PlayerId, string a_DisplayName, long a_RawScore)
	{
		m_Holder = new ScoreHolder(a_PlayerId, a_DisplayName);
		m_RawScore = a_RawScore;
	}

	public long GetRawScore()
	{
		return m_RawScore;
	}

	public ScoreHolder GetScoreHolder()
	{
		return m_Holder;
	}
}
