// Stand-in for Game Center's GameCenterBinding/GameCenterManager and data types: signs in a local player, keeps players, scores and achievements in memory.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class GameCenterBinding
{
	public const string LOCAL_PLAYER_ID = "G:1000001";
	public const string LOCAL_PLAYER_ALIAS = "LocalPlayer";

	private static bool m_Authenticated = false;
	private static Dictionary<string, GameCenterPlayer> m_Players = new Dictionary<string, GameCenterPlayer>();
	private static List<GameCenterScore> m_Scores = new List<GameCenterScore>();
	private static Dictionary<string, float> m_Achievements = new Dictionary<string, float>();

	// A fresh device: signed out, nobody known, no scores or achievements.
	public static void Reset()
	{
		m_Authenticated = false;
		m_Players.Clear();
		m_Scores.Clear();
		m_Achievements.Clear();
	}

	// Another Game Center player this device knows of (a friend when a_IsFriend).
	public static void AddPlayer(string a_PlayerId, string a_Alias, bool a_IsFriend)
	{
		GameCenterPlayer player = new GameCenterPlayer();
		player.playerId = a_PlayerId;
		player.alias = a_Alias;
		player.displayName = a_Alias;
		player.isFriend = a_IsFriend;
		player.hasProfilePhoto = true;
		player.profilePhotoPath = a_PlayerId + ".png";
		m_Players[a_PlayerId] = player;
	}

	private static void SetScore(string a_PlayerId, string a_Board, long a_Value, long a_Context)
	{
		GameCenterScore score = m_Scores.Find(s => s.playerId == a_PlayerId && s.category == a_Board);
		if (score == null)
		{
			score = new GameCenterScore(new Dictionary<string, object>());
			score.playerId = a_PlayerId;
			score.category = a_Board;
			m_Scores.Add(score);
		}
		GameCenterPlayer player;
		score.alias = m_Players.TryGetValue(a_PlayerId, out player) ? player.alias : a_PlayerId;
		score.isFriend = player != null && player.isFriend;
		score.value = a_Value;
		score.context = a_Context;
		score.formattedValue = a_Value.ToString();
		score.date = DateTime.UtcNow;
	}

	public static bool isGameCenterAvailable()
	{
		return true;
	}

	public static bool isPlayerAuthenticated()
	{
		return m_Authenticated;
	}

	public static string playerIdentifier()
	{
		return m_Authenticated ? LOCAL_PLAYER_ID : null;
	}

	public static string playerAlias()
	{
		return m_Authenticated ? LOCAL_PLAYER_ALIAS : null;
	}

	public static void authenticateLocalPlayer()
	{
		Debug.Log("GameCenterBinding.authenticateLocalPlayer: signed in as " + LOCAL_PLAYER_ALIAS);
		m_Authenticated = true;
		AddPlayer(LOCAL_PLAYER_ID, LOCAL_PLAYER_ALIAS, false);
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.playerAuthenticated));
	}

	public static void loadProfilePhotoForLocalPlayer()
	{
		Debug.Log("GameCenterBinding.loadProfilePhotoForLocalPlayer");
	}

	public static void showAchievements()
	{
		Debug.Log("GameCenterBinding.showAchievements");
	}

	public static void showCompletionBannerForAchievements()
	{
		Debug.Log("GameCenterBinding.showCompletionBannerForAchievements");
	}

	public static void retrieveFriends(bool a_LoadProfileImages, bool a_LoadLargeImages)
	{
		if (!m_Authenticated)
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.loadPlayerDataFailed, "The local player is not authenticated"));
			return;
		}
		List<GameCenterPlayer> friends = new List<GameCenterPlayer>();
		foreach (GameCenterPlayer player in m_Players.Values)
		{
			if (player.isFriend)
			{
				friends.Add(Copy(player));
			}
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.playerDataLoaded, friends));
	}

	public static void loadPlayerData(string[] a_PlayerIds, bool a_LoadProfileImages, bool a_LoadLargeImages)
	{
		List<GameCenterPlayer> players = new List<GameCenterPlayer>();
		foreach (string id in a_PlayerIds)
		{
			GameCenterPlayer player;
			if (!m_Authenticated || id == null || !m_Players.TryGetValue(id, out player))
			{
				string error = "Unknown player [" + id + "]";
				ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.loadPlayerDataFailed, error));
				return;
			}
			players.Add(Copy(player));
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.playerDataLoaded, players));
	}

	public static void loadLeaderboardTitles()
	{
		List<GameCenterLeaderboard> boards = new List<GameCenterLeaderboard>();
		foreach (GameCenterScore score in m_Scores)
		{
			if (!boards.Exists(b => b.leaderboardId == score.category))
			{
				GameCenterLeaderboard board = new GameCenterLeaderboard();
				board.leaderboardId = score.category;
				board.title = score.category;
				boards.Add(board);
			}
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.categoriesLoaded, boards));
	}

	public static void getAchievements()
	{
		List<GameCenterAchievement> achievements = new List<GameCenterAchievement>();
		foreach (KeyValuePair<string, float> item in m_Achievements)
		{
			GameCenterAchievement achievement = new GameCenterAchievement();
			achievement.identifier = item.Key;
			achievement.percentComplete = item.Value;
			achievement.completed = item.Value >= 100f;
			achievements.Add(achievement);
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.achievementsLoaded, achievements));
	}

	public static void reportAchievement(string a_AchievementId, float a_PercentComplete)
	{
		Debug.Log("GameCenterBinding.reportAchievement(" + a_AchievementId + ", " + a_PercentComplete + ")");
		float old;
		if (!m_Achievements.TryGetValue(a_AchievementId, out old) || old < a_PercentComplete)
		{
			m_Achievements[a_AchievementId] = a_PercentComplete;
		}
	}

	public static void reportScore(long a_Score, long a_Context, string a_LeaderboardId)
	{
		if (!m_Authenticated)
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.reportScoreFailed, "The local player is not authenticated"));
			return;
		}
		SetScore(LOCAL_PLAYER_ID, a_LeaderboardId, a_Score, a_Context);
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.reportScoreFinished, a_LeaderboardId));
	}

	public static void retrieveScoresForPlayerId(string a_PlayerId)
	{
		RetrieveScores(a_PlayerId, null);
	}

	public static void retrieveScoresForPlayerId(string a_PlayerId, string a_LeaderboardId)
	{
		RetrieveScores(a_PlayerId, a_LeaderboardId);
	}

	private static void RetrieveScores(string a_PlayerId, string a_LeaderboardId)
	{
		if (!m_Authenticated)
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.retrieveScoresForPlayerIdFailed, "The local player is not authenticated"));
			return;
		}
		List<GameCenterScore> scores = new List<GameCenterScore>();
		foreach (GameCenterScore score in m_Scores)
		{
			if (score.playerId == a_PlayerId && (a_LeaderboardId == null || score.category == a_LeaderboardId))
			{
				GameCenterScore copy = new GameCenterScore(new Dictionary<string, object>());
				copy.playerId = score.playerId;
				copy.category = score.category;
				copy.alias = score.alias;
				copy.formattedValue = score.formattedValue;
				copy.value = score.value;
				copy.context = score.context;
				copy.date = score.date;
				copy.isFriend = score.isFriend;
				List<GameCenterScore> board = m_Scores.FindAll(s => s.category == score.category);
				copy.maxRange = board.Count;
				copy.rank = 1 + board.FindAll(s => s.value > score.value).Count;
				scores.Add(copy);
			}
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterManager.scoresForPlayerIdLoaded, scores));
	}

	private static GameCenterPlayer Copy(GameCenterPlayer a_Player)
	{
		return new GameCenterPlayer(a_Player.SaveToCacheString());
	}
}

public static class GameCenterManager
{
	public static Action playerAuthenticated;
	public static Action<string> playerFailedToAuthenticate;
	public static Action playerLoggedOut;
	public static Action<List<GameCenterPlayer>> playerDataLoaded;
	public static Action<string> loadPlayerDataFailed;
	public static Action<List<GameCenterLeaderboard>> categoriesLoaded;
	public static Action<List<GameCenterAchievement>> achievementsLoaded;
	public static Action<List<GameCenterScore>> scoresForPlayerIdLoaded;
	public static Action<string> retrieveScoresForPlayerIdFailed;
	public static Action<string> reportScoreFinished;
	public static Action<string> reportScoreFailed;

	// Plain delegates, read when raised: a handler added after the call still hears it.
	internal static void Raise(Action a_Event)
	{
		if (a_Event != null) a_Event();
	}

	internal static void Raise<T>(Action<T> a_Event, T a_Value)
	{
		if (a_Event != null) a_Event(a_Value);
	}
}

public class GameCenterPlayer
{
	public string playerId;
	public string alias;
	public string displayName;
	public string profilePhotoPath;
	public bool isFriend;
	public bool hasProfilePhoto;

	public GameCenterPlayer()
	{
	}

	public GameCenterPlayer(string a_CacheString)
	{
		JsonConvert.PopulateObject(a_CacheString, this);
	}

	public string SaveToCacheString()
	{
		return JsonConvert.SerializeObject(this);
	}

	// A new texture on every read (its user destroys it), or null without a photo.
	[JsonIgnore]
	public Texture2D profilePhoto
	{
		get { return hasProfilePhoto ? new Texture2D(64, 64) : null; }
	}
}

public class GameCenterScore
{
	public string playerId;
	public string category;
	public string alias;
	public string formattedValue;
	public long value;
	public long context;
	public DateTime date;
	public bool isFriend;
	public int rank;
	public int maxRange;

	public GameCenterScore(Dictionary<string, object> a_Data)
	{
	}
}

public class GameCenterLeaderboard
{
	public string leaderboardId;
	public string title;
}

public class GameCenterAchievement
{
	public string identifier;
	public float percentComplete;
	public bool completed;
}
