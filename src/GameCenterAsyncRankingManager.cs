using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCenterAsyncRankingManager : MonoBehaviour
{
	// PlayerPrefs keys
	private const string PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL = "PpAGlo";
	private const string PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC = "PpAGSp";
	
	public static event Action NewScoreDataReceived;
	
	private static GameCenterAsyncRankingManager m_Instance;
	private List<GameCenterScore> m_AllScoresRetrieved = new List<GameCenterScore>();
	private List<string> m_ScoresRetrievedForGCIDs = new List<string>();
	
	private Dictionary<string, long> m_PointsToAddToLeaderboards = new Dictionary<string, long>();

#region

	private void Awake()
	{
		// Only a single class needs to be created
		if (m_Instance == null)
		{
			m_Instance = this;
			GameCenterBinding.showCompletionBannerForAchievements();
		}
		else
		{
			Destroy(this.gameObject);
		}
	}
	
	private void OnEnable()
	{
		#if UNITY_IPHONE && !UNITY_EDITOR
		GameCenterScoreRetrievalManager.GameCenterScoresReceived += GameCenterScoresReceived;
		GameCenterManager.reportScoreFailed += ReportScoreFailed;
		GameCenterManager.reportScoreFinished += ReportScoreFinished;		
		#endif
	}
	
	private void OnDisable()
	{
		#if UNITY_IPHONE && !UNITY_EDITOR
		GameCenterScoreRetrievalManager.GameCenterScoresReceived -= GameCenterScoresReceived;
		GameCenterManager.reportScoreFailed -= ReportScoreFailed;
		GameCenterManager.reportScoreFinished -= ReportScoreFinished;
		#endif
	}

#endregion

#region event handlers

	private static void NewScoreDataReceivedEvent()
	{
		if (NewScoreDataReceived != null)
		{
			NewScoreDataReceived();
		}
	}
	
	private void GameCenterScoresReceived(GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores)
	{
		if (a_Scores != null)
		{
			AddOrUpdateScores(a_Scores);
		}
	}

	private void ReportScoreFailed(string a_Error)
	{		
		Debug.LogWarning("Reporting score failed with error [" + a_Error + "].");
	}

	private void ReportScoreFinished(string a_Category)
	{
		Debug.Log("Finished reporting a score for category [" + a_Category + "]. Going to reload this score now!");
		
		// Finished reporting a score, so now load this score (for myself) again 
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(), a_Category, null, false);
	}

#endregion

	public static void AddOrUpdateScore(GameCenterScore a_Score)
	{
		if (m_Instance != null)
		{
			List<GameCenterScore> scores = new List<GameCenterScore>();
			scores.Add(a_Score);
			m_Instance.AddOrUpdateScores(scores);	
		}
	}

	private void AddOrUpdateScores(List<GameCenterScore> a_Scores)
	{
		foreach (GameCenterScore newScore in a_Scores)
		{
			if (newScore != null)
			{
				bool updatedValueForPlayerAndCat = false;
				foreach (GameCenterScore oldScore in m_AllScoresRetrieved)
				{
					if (newScore.playerId == oldScore.playerId &&
						newScore.category == oldScore.category)
					{
						// Both scores are from the same player on the same category
						// so update the old score
						oldScore.alias = newScore.alias;
						oldScore.context = newScore.context;
						oldScore.date = newScore.date;
						oldScore.formattedValue = newScore.formattedValue;
						oldScore.isFriend = newScore.isFriend;
						oldScore.maxRange = newScore.maxRange;
						oldScore.rank = newScore.rank;
						oldScore.value = newScore.value;
						
						updatedValueForPlayerAndCat = true;
						break;	
					}
				}
				
				if (!updatedValueForPlayerAndCat)
				{
					// This is a new score, so just add it
					// m_AllScoresRetrieved could be null if it didnt get instantiated properly
					if (m_AllScoresRetrieved != null)
					{
						m_AllScoresRetrieved.Add(newScore);						
					}
					else
					{
						Debug.LogWarning("All scores retrieved list is null!");	
					}
				}
				
				// Update points for current user, if they had any added points
				if (newScore.playerId == GameCenterBinding.playerIdentifier() &&
					m_PointsToAddToLeaderboards.ContainsKey(newScore.category))
				{
					long numPointsToAdd = m_PointsToAddToLeaderboards[newScore.category];
					if (numPointsToAdd > 0)
					{
						long newTotalForLeaderboard = newScore.value + numPointsToAdd;
						ReportScore(newScore.category, newTotalForLeaderboard, 0);
						m_PointsToAddToLeaderboards[newScore.category] = 0;
						
						// Update the achievements that need updating for this value
						if (newScore.category == "grp.sctd.async.competitive")
						{
							float netYetScale = newTotalForLeaderboard / 1000.0f;
							netYetScale *= 100.0f;
							
							float tenK = netYetScale / 10;
							
							HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.rating1k", netYetScale);
							HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.rating10k", tenK);
						}
					}
				}
			}
			else
			{
				Debug.LogWarning("New score is null!");
			}
		}
		
		NewScoreDataReceivedEvent();
	}
	
	public static void AddNewGCIDScoresRetrieved(string a_PlayerGCID)
	{
		if (m_Instance != null)
		{
			m_Instance._AddNewGCIDScoresRetrieved(a_PlayerGCID);
		}
	}
	
	private void _AddNewGCIDScoresRetrieved(string a_PlayerGCID)
	{
		if (!m_ScoresRetrievedForGCIDs.Contains(a_PlayerGCID))
		{
			m_ScoresRetrievedForGCIDs.Add(a_PlayerGCID);
		}
	}
	
	public static bool PlayerScoresHaveBeenRetrieved(string a_PlayerGCID)
	{
		if (m_Instance != null)
		{
			return m_Instance._PlayerScoresHaveBeenRetrieved(a_PlayerGCID);	
		}
		
		return false;
	}
	
	private bool _PlayerScoresHaveBeenRetrieved(string a_PlayerGCID)
	{
		return m_ScoresRetrievedForGCIDs.Contains(a_PlayerGCID);
	}

	public static void ReportScore(string a_LeaderboardID, long a_Score, long a_Context)
	{
		GameCenterScoreRetrievalManager.ReportGameCenterScore(a_LeaderboardID, a_Score, a_Context, null);
	}

	private GameCenterScore _GetScoreForPlayerIDAndLeaderboardID(string a_PlayerID, string a_LeaderboardID)
	{
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.playerId == a_PlayerID &&
				score.category == a_LeaderboardID)
			{
				return score;
			}
		}
		
		return null;
	}

	public static GameCenterScore GetScoreForPlayerIDAndLeaderboardID(string a_PlayerID, string a_LeaderboardID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoreForPlayerIDAndLeaderboardID(a_PlayerID, a_LeaderboardID);
		}
		else
		{
			return null;
		}
	}

	private List<GameCenterScore> _GetScoresForPlayerID(string a_PlayerID)
	{
		List<GameCenterScore> scoresForPlayer = new List<GameCenterScore>();
		
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.playerId == a_PlayerID)
			{
				scoresForPlayer.Add(score);
			}
		}
		
		return scoresForPlayer;
	}

	public static List<GameCenterScore> GetScoresForPlayerID(string a_PlayerID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoresForPlayerID(a_PlayerID);
		}
		else
		{
			return null;
		}
	}

	private List<GameCenterScore> _GetScoresForLeaderboardID(string a_LeaderboardID)
	{
		List<GameCenterScore> scoresForPlayer = new List<GameCenterScore>();
		
		foreach (GameCenterScore score in m_AllScoresRetrieved)
		{
			if (score.category == a_LeaderboardID)
			{
				scoresForPlayer.Add(score);
			}
		}
		
		return scoresForPlayer;
	}

	public static List<GameCenterScore> GetScoresForLeaderboardID(string a_LeaderboardID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetScoresForLeaderboardID(a_LeaderboardID);
		}
		else
		{
			return null;
		}
	}
	
	public static GameCenterScore GetMyScoreForLeaderboardID(string a_LeaderboardID)
	{
		if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
		{
			return GetScoreForPlayerIDAndLeaderboardID(GameCenterBinding.playerIdentifier(), a_LeaderboardID);
		}
		else
		{
			return null;
		}
	}
	
	public static List<GameCenterScore> GetMyScores()
	{
		if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
		{
			return GetScoresForPlayerID(GameCenterBinding.playerIdentifier());
		}
		else
		{
			return null;
		}	
	}
	
	private void _AddPointsToLeaderboard(string a_LeaderboardID, long a_NumPointsToAdd)
	{
		// Store the number of points waiting to be stored
		if (m_PointsToAddToLeaderboards.ContainsKey(a_LeaderboardID))
		{
			m_PointsToAddToLeaderboards[a_LeaderboardID] += a_NumPointsToAdd;
		}
		else
		{
			m_PointsToAddToLeaderboards[a_LeaderboardID] = a_NumPointsToAdd;
		}
		
		Debug.Log("Requested to add [" + a_NumPointsToAdd +  "] points to leaderboard [" + a_LeaderboardID + "]. Total points to add = [" + m_PointsToAddToLeaderboards[a_LeaderboardID] + "].");
		
		// Then need to reload the score for my current user to ensure it is updated, 
		// This will then do the actual adding of the points in the GameCenterScoresReceived function which is hooked up to the event
		// from the scores manager
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(), a_LeaderboardID, null, false);		
	}
	
	public static void AddPointsToLeaderboard(string a_LeaderboardID, long a_NumPointsToAdd)
	{
		if (m_Instance != null)
		{
			m_Instance._AddPointsToLeaderboard(a_LeaderboardID, a_NumPointsToAdd);
		}
	}
	
	private List<string> PlayerIDsRequiredForRankingScoresForMatch(GKTurnBasedMatch a_Match)
	{
		return new List<string>();
	}
	
	public static bool MatchIsRanked(GKTurnBasedMatch a_Match)
	{
		// First try and get it from the local storage (stop download)
		if (GameLevelAsyncManager.GetIsRankedMatch(a_Match.matchId))
		{
			return true;
		}
		
		byte[] asyncGameData = GameCenterAsyncGameManager.LoadMatchDataLocally(a_Match);
		if (asyncGameData != null)
		{
			AsyncGameData gameData = new AsyncGameData();
			gameData.LoadFromBytes(asyncGameData, true);
			
			if (gameData.m_LoadedSuccessfully)
			{
				return gameData.GameIsRanked;
			}
			else
			{
				// Straight away default to false if the data couldnt be loaded from local cache?!?
				return false;			
			}
		}
		else
		{
			// If we dont have local data stored then we cant do much more!
			return false;
		}
	}
	
	private void _AwardRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{
		Debug.Log("Starting to award ranking points for match [" + a_MatchToAwardRankingPointsFor + "]...");
		
		// First check if we have already awarded ranking points for this game, if so DO NOT DO IT AGAIN!!
		string gameLoaded = SecurePlayerPrefsiCloud.GetString("GOpened" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string gameQuit = SecurePlayerPrefsiCloud.GetString("GQuit" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string gameAwarded = SecurePlayerPrefsiCloud.GetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		
		if (!string.IsNullOrEmpty(gameLoaded) &&
			 string.IsNullOrEmpty(gameQuit) && // If is not empty then it means this player quit the game, so DONT AWARD POINTS TO THIS PLAYER!
			 string.IsNullOrEmpty(gameAwarded))
		{
			CompleteAwardingRankingPointsForMatch(a_MatchToAwardRankingPointsFor);		
		}
		else
		{
			Debug.LogWarning("Cannot award ranking points for match [" + a_MatchToAwardRankingPointsFor + "] because you have already received the points. GameLoaded = [" + gameLoaded + "], gameQuit = [" + gameQuit + "], gameAwarded = [" + gameAwarded + "].");	
		}
	}
	
	private static List<AsyncGameRankingPlayer> GetRatingPlayersFromMatch(GKTurnBasedMatch a_Match, string a_LeaderboardToUse)
	{
		List<AsyncGameRankingPlayer> players = new List<AsyncGameRankingPlayer>();
		
		// Create a new scores object for each player
		foreach (GKTurnBasedParticipant player in a_Match.participants)
		{
			AsyncGameRankingPlayer newPlayer = new AsyncGameRankingPlayer();
			// Player could be null (DONT KNOW WHY!) - assume they are defeated!
			if (player == null)
			{
				Debug.LogWarning("Player is null - assuming they lost and have a ranking of 0");
				newPlayer.m_PlayerOutcome = GKTurnBasedMatchOutcome.Lost;
				newPlayer.m_PlayerRanking = 0;
				newPlayer.m_PlayerGameCenterID = string.Empty;
			
			}
			else
			{
				// Store the player outcome and gamecenter ID
				newPlayer.m_PlayerOutcome = player.matchOutcome;
				newPlayer.m_PlayerGameCenterID = player.playerId;
				
				// Need to find what the score was for this person on this leaderboard, and whether it actually got stored
				if (a_LeaderboardToUse == "grp.sctd.async.competitive")
				{
					newPlayer.m_PlayerRanking = GameCenterAsyncRankingManager.LoadGlobalRatingForPlayerInMatch(a_Match.matchId, player.playerId);					
				}
				else
				{			
					newPlayer.m_PlayerRanking = GameCenterAsyncRankingManager.LoadGameSpecificRatingForPlayerInMatch(a_Match.matchId, player.playerId);
				}
				
				if (newPlayer.m_PlayerRanking < 0)
				{
					Debug.LogWarning("No saved player ranking data for player [" + player.playerId + "] in match [" + a_Match.matchId + "] for leaderboard [" + a_LeaderboardToUse + "]...");
					newPlayer.m_PlayerRanking = 0;
				}
			}
			
			players.Add(newPlayer);
		}
		
		return players;
	}
	
	private void CompleteAwardingRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{	
		// First check if we have already awarded ranking points for this game, if so DO NOT DO IT AGAIN!!
		string gameLoaded = SecurePlayerPrefsiCloud.GetString("GOpened" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string gameQuit = SecurePlayerPrefsiCloud.GetString("GQuit" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		string gameAwarded = SecurePlayerPrefsiCloud.GetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, string.Empty, false);
		
		if (!string.IsNullOrEmpty(gameLoaded) &&
			 string.IsNullOrEmpty(gameQuit) &&
			 string.IsNullOrEmpty(gameAwarded))
		{
			try
			{					
				Debug.Log("Have all scores needed to award rankings for match [" + a_MatchToAwardRankingPointsFor + "]! Doing it now...");
				
				bool matchWasRanked = MatchIsRanked(a_MatchToAwardRankingPointsFor);

				float totalRatingPointsAwardedGlobal = 0;
				float totalRatingPointsAwardedGameSpecific = 0;
				
				if (matchWasRanked)
				{
					///////////////////////////////////////
					// FIRST DO THE GLOBAL RANKING POSITIONS
					///////////////////////////////////////	
					// Holds the data for all the players
					List<AsyncGameRankingPlayer> allPlayers = GetRatingPlayersFromMatch(a_MatchToAwardRankingPointsFor, "grp.sctd.async.competitive");
					
					// Find out myself from the received data
					AsyncGameRankingPlayer myData = null;
					foreach (AsyncGameRankingPlayer player in allPlayers)
					{
						if (player.m_PlayerGameCenterID == GameCenterBinding.playerIdentifier())
						{
							myData = player;
							break;
						}
					}
					
					if (myData == null)
					{
						Debug.LogError("Couldnt find yourself in the players! Giving up!");
					}
					else
					{
						totalRatingPointsAwardedGlobal = GetTotalPointsForGame(allPlayers, myData);
						Debug.Log("Total global rating change for this game = [" + totalRatingPointsAwardedGlobal + "]. Going to submit this change now.");
						
						// Set the date the points were awarded - need to do this to stop points being awarded multiple times
						SecurePlayerPrefsiCloud.SetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, System.DateTime.Now.ToLongDateString());			
						
						// First do global achievement stuff
						AddPointsToLeaderboard("grp.sctd.async.competitive", (long)totalRatingPointsAwardedGlobal);		
						AddPointsToLeaderboard("grp.sctd.async.competitive.played", (long)1);	
						
						// If you won, add wins count
						if (myData.m_PlayerOutcome == GKTurnBasedMatchOutcome.First ||
							myData.m_PlayerOutcome == GKTurnBasedMatchOutcome.Won)
						{
							AddPointsToLeaderboard("grp.sctd.async.competitive.won", (long)1);		
						}
					}
					
					/////////////////////////////////////////////
					// THEN DO THE GAME SIZE SPECIFIC RANKINGS AND STUFF
					/////////////////////////////////////////////
					// Holds the data for all the players
					List<AsyncGameRankingPlayer> allPlayersForNumber = GetRatingPlayersFromMatch(a_MatchToAwardRankingPointsFor, Constants.GetRatingLeaderboardIDForPlayers(a_MatchToAwardRankingPointsFor.participants.Count));
					
					// Find out myself from the received data
					AsyncGameRankingPlayer myDataForNumber = null;
					foreach (AsyncGameRankingPlayer player in allPlayersForNumber)
					{
						if (player.m_PlayerGameCenterID == GameCenterBinding.playerIdentifier())
						{
							myDataForNumber = player;
							break;
						}
					}
					
					if (myDataForNumber == null)
					{
						Debug.LogError("Couldnt find yourself in the players! Giving up!");
					}
					else
					{
						totalRatingPointsAwardedGameSpecific = GetTotalPointsForGame(allPlayersForNumber, myDataForNumber);
						Debug.Log("Total game size rating change for this game = [" + totalRatingPointsAwardedGameSpecific + "]. Going to submit this change now.");
						
						// Set the date the points were awarded - need to do this to stop points being awarded multiple times
						SecurePlayerPrefsiCloud.SetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, System.DateTime.Now.ToLongDateString());			
						
						AddPointsToLeaderboard(Constants.GetRatingLeaderboardIDForPlayers(a_MatchToAwardRankingPointsFor.participants.Count), (long)totalRatingPointsAwardedGameSpecific);		
						AddPointsToLeaderboard(Constants.GetGamesPlayedLeaderboardIDForPlayers(a_MatchToAwardRankingPointsFor.participants.Count), (long)1);	
						
						// Also need to update play game achievements for whatever game play this is, and also game win achievements if player won
						HelperFunctions.UpdateGameCenterAchievement("grp.multiplayer.playgame", 100.0f);
						
						// If you won, add wins count
						if (myDataForNumber.m_PlayerOutcome == GKTurnBasedMatchOutcome.First ||
							myDataForNumber.m_PlayerOutcome == GKTurnBasedMatchOutcome.Won)
						{
							AddPointsToLeaderboard(Constants.GetGamesWonLeaderboardIDForPlayers(a_MatchToAwardRankingPointsFor.participants.Count), (long)1);		
							HelperFunctions.UpdateGameCenterAchievement(Constants.GetGameWonAchievementIDForPlayers(a_MatchToAwardRankingPointsFor.participants.Count), 100.0f);					
						}
					}
				}
				else
				{
					///////////////////////////////////////
					// DO THE FRIENDLY GAME RANKINGS
					///////////////////////////////////////	
					// Holds the data for all the players
					List<AsyncGameRankingPlayer> allPlayers = GetRatingPlayersFromMatch(a_MatchToAwardRankingPointsFor, "grp.sctd.async.friendly.rating");
					
					// Find out myself from the received data
					AsyncGameRankingPlayer myData = null;
					foreach (AsyncGameRankingPlayer player in allPlayers)
					{
						if (player.m_PlayerGameCenterID == GameCenterBinding.playerIdentifier())
						{
							myData = player;
							break;
						}
					}
					
					if (myData == null)
					{
						Debug.LogError("Couldnt find yourself in the players! Giving up!");
					}
					else
					{
						float totalRatingPointsAwardedFriendly = GetTotalPointsForGame(allPlayers, myData);
						Debug.Log("Total friendly rating change for this game = [" + totalRatingPointsAwardedFriendly + "]. Going to submit this change now.");
						
						// Set the date the points were awarded - need to do this to stop points being awarded multiple times
						SecurePlayerPrefsiCloud.SetString("RAward" + a_MatchToAwardRankingPointsFor.matchId, System.DateTime.Now.ToLongDateString());			
						
						AddPointsToLeaderboard("grp.sctd.async.friendly.rating", (long)totalRatingPointsAwardedFriendly);		
						
						// If you won, add wins count
                        if (myData.m_PlayerOutcome == GKTurnBasedMatchOutcome.First ||
                            myData.m_PlayerOutcome == GKTurnBasedMatchOutcome.Won)
						{
							AddPointsToLeaderboard("grp.sctd.async.friendly.won", (long)1);
						}
					}
				}
			}
			catch (Exception e)
			{
				Debug.LogWarning("Exception caught trying to distribute your rankings for game [" + a_MatchToAwardRankingPointsFor + "]! Exception = [" + e.ToString() + "].");
			}
		}
		else
		{
			// THIS PLAYER HAS ALREADY BEEN AWARDED RANKING POINTS, OR HAS QUIT THIS GAME!! DONT LET THEM HAVE MORE POINTS!
			Debug.LogWarning("You were about to be awarded these points, but apparently you already got the points! Skipping it! GameLoaded = [" + gameLoaded + "], gameQuit = [" + gameQuit + "], = [" + gameAwarded + "].");
		}
	}
	
	private static float GetTotalPointsForGame(List<AsyncGameRankingPlayer> a_AllPlayers, AsyncGameRankingPlayer a_Me)
	{
		float myNewRanking = 100.0f;
	
		foreach (AsyncGameRankingPlayer player in a_AllPlayers)
		{
			// Dont do yourself!
			if (player == a_Me)
			{
				continue;			
			}
			
			Debug.Log("Comparing me [" + a_Me + "] against player [" + player + "].");
			
			// Do the rankings compared to with this player
			float rankingValueForComparison = 0;
			bool didWin = DidIBeatThem(a_Me.m_PlayerOutcome, player.m_PlayerOutcome);
			
			if (didWin)
			{	
				// Check if I WON OR TIED
				bool didWinAndNotTie = a_Me.m_PlayerOutcome != player.m_PlayerOutcome;
		
				// Get the base points for winning
				float basePoints = GetBasePointsForWin(a_AllPlayers, a_Me.m_PlayerRanking);
		
				// Get the normalisation multiplier for the number of players in the game
				float normalisationMultiplier = GetNormalisationMultiplier(a_AllPlayers.Count, didWin);
		
				// Get the adjust multiplier for which ranking player the other played was
				float rankingDifferenceMultiplier = GetRanksDifferenceMultiplier(a_Me.m_PlayerRanking, player.m_PlayerRanking, didWin);
		
				rankingValueForComparison = basePoints * normalisationMultiplier * rankingDifferenceMultiplier;
				
				// If I tied, half the points I get for the win
				if (!didWinAndNotTie)
				{
					Debug.Log("You tied with this player - halving the win points!");
					rankingValueForComparison /= 2.0f;
				}
			}
			else
			{
				// Get the base points for losing
				float basePoints = -100.0f;
		
				// Get the normalisation multiplier for the number of players in the game
				float normalisationMultiplier = GetNormalisationMultiplier(a_AllPlayers.Count, didWin);
		
				// Get the adjust multiplier for which ranking player the other played was
				float rankingDifferenceMultiplier = GetRanksDifferenceMultiplier(a_Me.m_PlayerRanking, player.m_PlayerRanking, didWin);
		
				rankingValueForComparison = basePoints * normalisationMultiplier * rankingDifferenceMultiplier;
			}
			
			Debug.Log("Comparing me [" + a_Me + "] against player [" + player + "] resulted in my ranking changing by [" + rankingValueForComparison + "].");
			
			myNewRanking += rankingValueForComparison;
		}
		
		return myNewRanking;
	}
	
	private static float GetBasePointsForWin(List<AsyncGameRankingPlayer> a_Players, long a_MyRanking)
	{
		// Need to calculate where I am in the current range of rankings to determine how many points to add
		long tempMinRating = Int64.MaxValue;
		long tempMaxRating = Int64.MinValue;
		
		// Find the highest and lowest ones
		foreach (AsyncGameRankingPlayer player in a_Players)
		{
			if (player.m_PlayerRanking < tempMinRating)
			{
				tempMinRating = player.m_PlayerRanking;
			}
			
			if (player.m_PlayerRanking > tempMaxRating)
			{
				tempMaxRating = player.m_PlayerRanking;
			}
		}
		
		// Find the difference in rage
		long difference = tempMaxRating - tempMinRating;
		Debug.Log("For this game, ranking difference goes from [" + tempMinRating + "] to [" + tempMaxRating + "] with a difference of [" + difference + "].");
		
		// Check that the difference is big enough for the algorithm to actually count
		if (difference > 1000)
		{
			// Then split it up into 3 chunks depending on where I am in the range
			float myRankingPositionPercentage = (float)(a_MyRanking - tempMinRating) / difference;
			
			if (myRankingPositionPercentage <= 0.25f)
			{
				return 150.0f;
			}
			else
			if (myRankingPositionPercentage <= 0.75f)
			{
				return 130.0f;
			}
			else
			{
				return 100.0f;
			}
		}
		else
		{
			// Otherwise just give minimum points!
			return 100.0f;
		}
	}

	private static float GetNormalisationMultiplier(int a_NumPlayers, bool a_DidWin)
	{
		if (a_NumPlayers == 4)
		{
			if (a_DidWin)
			{
				return 0.7f;
			}
			else
			{
				return 0.3f;
			}
		}
		else
		if (a_NumPlayers == 3)
		{
			if (a_DidWin)
			{
				return 0.9f;
			}
			else
			{
				return 0.45f;
			}
		}
		else
		{
			if (a_DidWin)
			{
				return 1.2f;
			}
			else
			{
				return 0.8f;
			}
		}
	}
	
	private static float GetRanksDifferenceMultiplier(long a_MyRanking, long a_TheirRanking, bool a_DidWin)
	{
		if (a_MyRanking > a_TheirRanking + 10000)
		{
			// Im 10000 better than the other player
			if (a_DidWin)
			{
				return 0.2f;
			}
			else
			{
				return 0.9f;
			}
		}
		else
		if (a_MyRanking > a_TheirRanking + 1000)
		{
			// Im 1000 better than the other player
			if (a_DidWin)
			{
				return 0.4f;
			}
			else
			{
				return 0.7f;
			}
		}
		else
		if (a_MyRanking > a_TheirRanking - 1000)
		{
			// Im within 1000 of the other player
			if (a_DidWin)
			{
				return 0.6f;
			}
			else
			{
				return 0.5f;
			}			
		}
		else
		if (a_MyRanking > a_TheirRanking - 10000)
		{
			// Im more than 1000 worse than them
			if (a_DidWin)
			{
				return 0.8f;
			}
			else
			{
				return 0.3f;
			}
		}
		else	
		{
			// Im more than 10000 worse than them
			if (a_DidWin)
			{
				return 1.0f;
			}
			else
			{
				return 0.2f;
			}	
		}
	}
	
	private static bool DidIBeatThem(GKTurnBasedMatchOutcome a_MyOutcome, GKTurnBasedMatchOutcome a_TheirOutcome)
	{
		// If we both drew or got exactly the same score etc, then count that as a win
		if (a_MyOutcome == a_TheirOutcome)
		{
			return true;
		}
		
		// If the other player quit, lost or did not get a valid outcome, then im the victor
		if (a_TheirOutcome == GKTurnBasedMatchOutcome.Quit ||
			a_TheirOutcome == GKTurnBasedMatchOutcome.Lost ||
			a_TheirOutcome == GKTurnBasedMatchOutcome.None)
		{
			return true;
		}
		
		// A lower int gets a higher score in game center
		return GetOutcomeIntFromGKOutcome(a_MyOutcome) <= GetOutcomeIntFromGKOutcome(a_TheirOutcome);
	}
	
	private static int GetOutcomeIntFromGKOutcome(GKTurnBasedMatchOutcome a_Outcome)
	{		
		switch (a_Outcome)
		{
		case GKTurnBasedMatchOutcome.Won:
		case GKTurnBasedMatchOutcome.Tied:
		case GKTurnBasedMatchOutcome.First:
			return 1;
		case GKTurnBasedMatchOutcome.Second:
			return 2;
		case GKTurnBasedMatchOutcome.Third:
			return 3;
		case GKTurnBasedMatchOutcome.Fourth:
			return 4;
		default:
			return 10;
		}
	}
	
	public static void AwardRankingPointsForMatch(GKTurnBasedMatch a_MatchToAwardRankingPointsFor)
	{
		if (m_Instance != null)
		{
			m_Instance._AwardRankingPointsForMatch(a_MatchToAwardRankingPointsFor);
		}
		else
		{
			Debug.LogWarning("Unable to award rankings because async ranking manager instance is null!");	
		}
	}
	
	public static void SaveGlobalRatingForPlayerInMatch(string a_MatchID, string a_PlayerID, long a_Rating)
	{
		SecurePlayerPrefsiCloud.SetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL + a_MatchID + a_PlayerID, (int)a_Rating);
	}
	
	public static long LoadGlobalRatingForPlayerInMatch(string a_MatchID, string a_PlayerID)
	{
		return SecurePlayerPrefsiCloud.GetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GLOBAL + a_MatchID + a_PlayerID, -1, false);
	}
	
	public static void SaveGameSpecificRatingForPlayerInMatch(string a_MatchID, string a_PlayerID, long a_Rating)
	{
		SecurePlayerPrefsiCloud.SetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC + a_MatchID + a_PlayerID, (int)a_Rating);
	}
	
	public static long LoadGameSpecificRatingForPlayerInMatch(string a_MatchID, string a_PlayerID)
	{
		return SecurePlayerPrefsiCloud.GetInt(PLAYER_PREFS_ASYNC_GAME_PLAYER_RATING_GAME_SPECIFIC + a_MatchID + a_PlayerID, -1, false);
	}
}
