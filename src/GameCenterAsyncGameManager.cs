using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterAsyncGameManager : MonoBehaviour
{
	private static GameCenterAsyncGameManager	m_Instance					= null;

	// current match and current match ID
	private GKTurnBasedMatch					m_MatchWithTurnJustReceived	= null;
	private GKTurnBasedMatch					m_CurrentMatch				= null;
	private string								m_CurrentMatchID			= null;
	private string								m_MatchJustLoadedInto 		= null;
	private GKTurnBasedMatch					m_MatchToBeRemoved			= null;
	private byte[]								m_LastBytesReceived			= null;

	// options for when creating delayed games to load into, etc.
	public static bool							m_DoUpdateGameIsRanked			= false;
	public static bool							m_SetGameLoadingIsRanked		= false;

	public static int							m_SetGameLoadingNumRounds		= -1;

	// to stop a game being loaded straight into when on android and it pops up instantly
	public static bool							m_DontLoadStraightIntoAsyncGame = false;

	// when you get a message saying you authenticated, autogenerates multiple calls - log it so its actually not called multiple times :-)
	private static bool							m_PlayerWasJustAuthenticated = false;

	// saved available player details
	private List<GameCenterPlayer> 				m_AllGameCenterPlayers	= new List<GameCenterPlayer>();

	// saved available matches <matchid,match object>
	private List<GKTurnBasedMatch>				m_AllGameCenterMatches	= new List<GKTurnBasedMatch>(); // turn based matches

	private class LeaderboardInitialise
	{
		public string m_LeaderboardID;
		public long m_DefaultValue;

		public LeaderboardInitialise(string a_LeaderboardID, long a_DefaultValue)
		{
			m_LeaderboardID = a_LeaderboardID;
			m_DefaultValue = a_DefaultValue;
		}
	}

	// when you load up game center while not being in  async game so you get all new player data
	public static event Action NewGameCenterPlayerDataReceived;
	// when you have loaded all the matches available to you on game center
	public static event Action GameCenterMatchesListUpdated;

	// when you are removing a match from game center, so you can save the result from  who you are against
	public static event Action<GKTurnBasedMatch> OnMatchBeingRemoved;

	// hide the your go message
	public static event Action YourTurnMPPopupShown;

	private void Awake()
	{
		Destroy(gameObject);
	}

	// Use this for initialization
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(1.0f);

		if (GameCenterBinding.isGameCenterAvailable())
		{
			if (!GameCenterBinding.isPlayerAuthenticated())
			{
				Debug.Log("Now authenticating the player with GameCenter...");
				GameCenterBinding.authenticateLocalPlayer();
			}
			else
			{
				Debug.Log("Player is already authenticated with Game Center - player = [" +
				          GameCenterBinding.playerIdentifier() + " - " + GameCenterBinding.playerAlias() + "].");
			}
		}
		else
		{
			Debug.LogWarning("Game center is not available!");
		}
	}

	private void Update()
	{
		m_PlayerWasJustAuthenticated = false;
	}

	private void OnEnable()
	{
		// GameCenter Events
		GameCenterManager.playerAuthenticated += PlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate += PlayerFailedToAuthenticate;
		
		// turn based events
		GameCenterTurnBasedManager.handleTurnEventEvent += GameCenterTurnReceived;
		GameCenterTurnBasedManager.handleMatchEndedEvent += GameCenterMatchEndedReceived;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerDidFindMatchEvent += GameCenterFoundMatchmakerGame;
		GameCenterTurnBasedManager.findMatchProgramaticallyFinishedEvent += GameCenterFoundMatchmakerGame;
		
		GameCenterManager.playerDataLoaded += GameCenterPlayerDataLoaded;
		GameCenterManager.loadPlayerDataFailed += GameCenterPlayerDataFailed;
		
		GameCenterTurnBasedManager.loadMatchDataEvent += GameCenterMatchDataLoaded;
		GameCenterTurnBasedManager.loadMatchDataFailedEvent += GameCenterMatchDataFailed;

		GameCenterTurnBasedManager.loadMatchesDidFinishEvent += GameCenterMatchesLoaded;
		GameCenterTurnBasedManager.loadMatchesDidFailEvent += GameCenterMatchesFailed;

		GameCenterTurnBasedManager.removeMatchFinishedEvent += MatchRemoveFinished;
		GameCenterTurnBasedManager.removeMatchFailedEvent += MatchRemoveFailed;

		GameCenterManager.categoriesLoaded += LeaderboardCategoriesLoaded;

		GameCenterManager.achievementsLoaded += AchievementsLoaded;

		Debug.Log("Attached all game center async game manager delegates!");
	}

	private void OnDisable()
	{
		// GameCenter Events
		GameCenterManager.playerAuthenticated -= PlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= PlayerFailedToAuthenticate;
		
		// turn based events
		GameCenterTurnBasedManager.handleTurnEventEvent -= GameCenterTurnReceived;
		GameCenterTurnBasedManager.handleMatchEndedEvent -= GameCenterMatchEndedReceived;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerDidFindMatchEvent -= GameCenterFoundMatchmakerGame;
		GameCenterTurnBasedManager.findMatchProgramaticallyFinishedEvent -= GameCenterFoundMatchmakerGame;
		
		GameCenterManager.playerDataLoaded -= GameCenterPlayerDataLoaded;
		GameCenterManager.loadPlayerDataFailed -= GameCenterPlayerDataFailed;
		
		GameCenterTurnBasedManager.loadMatchDataEvent -= GameCenterMatchDataLoaded;
		GameCenterTurnBasedManager.loadMatchDataFailedEvent -= GameCenterMatchDataFailed;

		GameCenterTurnBasedManager.loadMatchesDidFinishEvent -= GameCenterMatchesLoaded;
		GameCenterTurnBasedManager.loadMatchesDidFailEvent -= GameCenterMatchesFailed;

		GameCenterTurnBasedManager.removeMatchFinishedEvent -= MatchRemoveFinished;
		GameCenterTurnBasedManager.removeMatchFailedEvent -= MatchRemoveFailed;

		GameCenterManager.categoriesLoaded -= LeaderboardCategoriesLoaded;

		GameCenterManager.achievementsLoaded -= AchievementsLoaded;

		Debug.Log("DETACHED all game center async game manager delegates!");
	}

	private void OnApplicationPause(bool a_Paused)
	{
		if (!a_Paused)
		{
			GameCenterTurnBasedBinding.loadMatches();
		}
	}

	private void OnLevelWasLoaded(int a_LevelID)
	{
		if (JALVIBEXApplication.loadedLevelName == "scMainMenu")
		{
			GameCenterTurnBasedBinding.loadMatches();
		}
	}

	// GameCenter Events
	private void PlayerAuthenticated()
	{
		// multiple things can reset the player being authenticated, just prevent them from being authenticated a second time within a frame somehow - unknown cause yet :-)
		if (m_PlayerWasJustAuthenticated)
		{
			Debug.Log("Player authenticated fired, but player was JUST authenticated! Not calling additional functions for now.");
			return;
		}
		else
		{
			m_PlayerWasJustAuthenticated = true;
		}

		Debug.Log("Player authenticated!!! Player = [" + GameCenterBinding.playerIdentifier() + " - " +
		          GameCenterBinding.playerAlias() + "]. Now getting matches, friends, and scores");
		
		// load the profile pic - just use default until its cached
		GameCenterBinding.loadProfilePhotoForLocalPlayer();

		// create a fake player and add it to the list to begin with - then it will be overridden by the setstringforkey call in game center events manager
		GameCenterPlayer l_FakePlayer = new GameCenterPlayer();
		l_FakePlayer.playerId = GameCenterBinding.playerIdentifier();
		l_FakePlayer.alias = GameCenterBinding.playerAlias();
		l_FakePlayer.displayName = GameCenterBinding.playerAlias();
		l_FakePlayer.isFriend = true;
		AddGameCenterPlayer(l_FakePlayer);

		// now retrieve matches to see what games I have with other people
		GameCenterTurnBasedBinding.loadMatches();
		
		// now get each friend the player has so we can get all of their score for the same games
		GameCenterBinding.retrieveFriends(true, true);

		// now retrieve all the leaderboards available to me - then get all the scores
		GameCenterBinding.loadLeaderboardTitles();

		// get all achievements
		GameCenterBinding.getAchievements();
	}

	// triggered when you have unlocked all the leaderboards you currently have - at this point you can start to retrieve scores for all them, i.e. to check if you have reached your highest singleplayer round, etc.
	private void LeaderboardCategoriesLoaded(List<GameCenterLeaderboard> a_LeaderboardCategories)
	{
		// print out all the categories for debugging
		string l_AllScores = "GameCenter Leaderboard Categories loaded:";
		foreach (GameCenterLeaderboard i_Leaderboard in a_LeaderboardCategories)
		{
			l_AllScores += "\n" + i_Leaderboard.leaderboardId + " - " + i_Leaderboard.title;
		}
		Debug.Log(l_AllScores);

		BeginInitialisingAllMyLeaderboards();
	}

	// Achievements loaded
	private void AchievementsLoaded(List<GameCenterAchievement> a_Achievements)
	{
		KillAchievementTracker.UpdateKillAchievementsCounts(a_Achievements);
	}

	// Leaderboard initialisation
	private static LeaderboardInitialise[] INITIALISE_LEADERBOARDS
	{
		get
		{
			return new LeaderboardInitialise[]
			{
				// these ones may not have ever been touched, so set a default on them
				new LeaderboardInitialise("grp.sctd.async.competitive", 0),
				new LeaderboardInitialise("grp.sctd.async.competitive.played", 0),
				new LeaderboardInitialise("grp.sctd.async.competitive.won", 0),
				new LeaderboardInitialise("grp.sctd.async.abandoned", 0),

				// 2 Player
				new LeaderboardInitialise("grp.sctd.async.2player.rating", 0),
				new LeaderboardInitialise("grp.sctd.async.2player.played", 0),
				new LeaderboardInitialise("grp.sctd.async.2player.won", 0),

				// 3 Player
				new LeaderboardInitialise("grp.sctd.async.3player.rating", 0),
				new LeaderboardInitialise("grp.sctd.async.3player.played", 0),
				new LeaderboardInitialise("grp.sctd.async.3player.won", 0),

				// 4 Player
				new LeaderboardInitialise("grp.sctd.async.4player.rating", 0),
				new LeaderboardInitialise("grp.sctd.async.4player.played", 0),
				new LeaderboardInitialise("grp.sctd.async.4player.won", 0),

				// friendly
				new LeaderboardInitialise("grp.sctd.async.friendly.rating", 0),
				new LeaderboardInitialise("grp.sctd.async.friendly.won", 0),
			};
		}
	}

	// the index of the curren Leaderboard Initialisation
	private int		m_CurrentInitialiseIndex	= -1;

	// start initialising all my leaderboards
	private void BeginInitialisingAllMyLeaderboards()
	{
		// reset
		m_CurrentInitialiseIndex = -1;

		// go to next
		RetrieveNextLeaderboardInitialise();
	}

	// callback for when each leaderboard has been initialised
	private void LeaderboardInitialiseResponseReceived(GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores)
	{
		// exit out if the current index isnt the one just retrieved
		if (m_CurrentInitialiseIndex < 0 || m_CurrentInitialiseIndex >= INITIALISE_LEADERBOARDS.Length)
		{
			Debug.LogError("Error initialising leaderboard while current index is out of range. Index = [" + m_CurrentInitialiseIndex + "].");
			return;
		}

		// get the instance we are expeting
		LeaderboardInitialise l_Leaderboard = INITIALISE_LEADERBOARDS[m_CurrentInitialiseIndex];
		if (l_Leaderboard.m_LeaderboardID != a_Request.m_LeaderboardID)
		{
			Debug.LogError("Got a response for initialising leaderboards out of sync. Expected [" + l_Leaderboard.m_LeaderboardID + "] but got [" + a_Request.m_LeaderboardID + "]. Stopping initialise now. This is probably because it just started again recently.");
			return;
		}

		// if they dont have any scores - set their score to the default
		if (a_Scores != null)
		{
			if (a_Scores.Count == 0)
			{
				GameCenterAsyncRankingManager.ReportScore(l_Leaderboard.m_LeaderboardID,
				                                          l_Leaderboard.m_DefaultValue, 0L);
			}
		}
		else
		{
			Debug.LogWarning("Got an error retrieving my score for leaderboard " + a_Request.m_LeaderboardID
			                 + "], probably doesnt exist! Setting default score of [" + l_Leaderboard.m_DefaultValue +
			                 "] now!");
			GameCenterAsyncRankingManager.ReportScore(l_Leaderboard.m_LeaderboardID,
			                                          l_Leaderboard.m_DefaultValue, 0L);
		}

		// now get next
		RetrieveNextLeaderboardInitialise();
	}

	// retrieve next in order
	private void RetrieveNextLeaderboardInitialise()
	{
		// go to next
		++m_CurrentInitialiseIndex;

		// if we are at the end, finish
		if (m_CurrentInitialiseIndex >= INITIALISE_LEADERBOARDS.Length)
		{
			Debug.LogWarning("Finished intiialising leaderboards! Now loading up all your Single Player scores.");

			LoadAllMySinglePlayerScores();
		}
		else
		{
			// retrieve for my player
			GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(),
			                                                                  INITIALISE_LEADERBOARDS[m_CurrentInitialiseIndex].m_LeaderboardID,
			                                                                  LeaderboardInitialiseResponseReceived,
			                                                                  true);
		}
	}

	// get all my single player leaderboard scores to see if I have restocked the last round or killed bc6
	private void LoadAllMySinglePlayerScores()
	{
		LoadAllSinglePlayerScoresForPlayer(GameCenterBinding.playerIdentifier(), true);
	}

	// load all single player scores for player, i.e. so we can know if a player has killed bc6, or restocked the turret, so we can unlock achievements for them - private so we see if player has restocked
	private void LoadAllSinglePlayerScoresForPlayer(string a_PlayerID, bool a_HighPriority = false)
	{
		for (int l_LeaderboardID = Constants.ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS.Length-1; l_LeaderboardID >= 0; --l_LeaderboardID)
		{
			string l_SinglePlayerLeaderboardID = Constants.ALL_GAME_CENTER_SINGLE_PLAYER_LEADERBOARDS[l_LeaderboardID];

			GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(a_PlayerID,
			                                                                  l_SinglePlayerLeaderboardID,
			                                                                  null,
			                                                                  a_HighPriority);
		}
	}

	// player is not authenticated on gamecenter - log it
	private void PlayerFailedToAuthenticate(string error)
	{
		Debug.LogWarning("Player failed to authenticate with error [" + error + "].");
	}

	// event
	public static void NewGameCenterPlayerDataReceivedEvent()
	{
		if (NewGameCenterPlayerDataReceived != null)
		{
			NewGameCenterPlayerDataReceived();
		}
	}

	// event
	private static void GameCenterMatchesListUpdatedEvent()
	{
		if (GameCenterMatchesListUpdated != null)
		{
			GameCenterMatchesListUpdated();
		}
	}

	// event
	private static void OnMatchBeingRemovedEvent(GKTurnBasedMatch a_Match)
	{
		if (OnMatchBeingRemoved != null)
		{
			OnMatchBeingRemoved(a_Match);
		}
	}

	// event
	public static void YourTurnMPPopupShownEvent()
	{
		if (YourTurnMPPopupShown != null)
		{
			YourTurnMPPopupShown();
		}
	}

	// received turn data for a game - want to show a popup to make sure they are online
	private void GameCenterTurnReceived(GKTurnBasedMatch a_Match)
	{
		if (a_Match == null)
		{
			Debug.LogError("got a turn but the match is null!");
			return;
		}

		GameCenterTurnBasedBinding.loadMatches();
	}

	// yes pressed in your turn popup
	private void OnYesButtonPressed()
	{
		PopupMessageManager.HidePopup();

		// handle the game center stuff in the Load Match Data method which is called after all matches are loaded
	}

	// no button pressed just remove the tracking of the match in the in game manager - do it same as quitting a game
	private void OnNoButtonPressed()
	{
		PopupMessageManager.HidePopup();
		m_MatchWithTurnJustReceived = null;
	}

	// someone has quit a game against me
	private void GameCenterMatchEndedReceived(GKTurnBasedMatch a_Match)
	{
		GameCenterTurnBasedBinding.loadMatches();
	}

	// add a game center player manually - maybe logging in but not receiving a player authenticated because already authenticated - just shove in current as friend
	public static void AddGameCenterPlayer(GameCenterPlayer a_Player)
	{
		if (a_Player == null)
		{
			return;
		}

		List<GameCenterPlayer> l_Players = new List<GameCenterPlayer>();
		l_Players.Add(a_Player);

		if (m_Instance != null)
		{
			m_Instance.GameCenterPlayerDataLoaded(l_Players);
		}
	}

	// this is called at the very beginning just to create a fake player for you to represent yourself in game :-)
	private void GameCenterPlayerDataLoaded(List<GameCenterPlayer> a_Players)
	{
		// remove any duplicates
		for (int i = 0; i < a_Players.Count; ++i)
		{
			bool l_AlreadyHave = false;
			for (int j = 0; j < m_AllGameCenterPlayers.Count; ++j)
			{
				if (m_AllGameCenterPlayers[j].playerId == a_Players[i].playerId)
				{
					l_AlreadyHave = true;

					// already have - just update this player
					m_AllGameCenterPlayers[j].alias = a_Players[i].alias;
					m_AllGameCenterPlayers[j].displayName = a_Players[i].displayName;
					m_AllGameCenterPlayers[j].isFriend = a_Players[i].isFriend;
					break;
				}
			}

			// didnt already have it - just add this new player
			if (l_AlreadyHave == false)
			{
				m_AllGameCenterPlayers.Add(a_Players[i]);
			}
		}

		// update save/cache locally
		for (int i = 0; i < a_Players.Count; ++i)
		{
			SaveGameCenterPlayerLocally(a_Players[i]);
		}

		// post our event for when new player data is received
		NewGameCenterPlayerDataReceivedEvent();

		// now go through these players and get the score for the max SP round for bc6 and turret so we know if they have completed these - do with delayed delegates, or store a running count index so they get called 1 by 1 because of the bullshit apple internet limitations
		for (int i = 0; i < a_Players.Count; ++i)
		{
			if (a_Players[i] == null)
			{
				Debug.LogError("Player data is null! Skipping it...");
				continue;
			}

			// skip myself
			if (a_Players[i].playerId == GameCenterBinding.playerIdentifier()) continue;

			// if they are not your friend - dont get their scores
			if (a_Players[i].isFriend == false)
			{
				Debug.Log("Player [" + a_Players[i] + "] is not your friend! Not loading their scores");
				continue;
			}

			// start to load their scores - retrieve their competitive rating leaderboard score
			GameCenterScore l_SomeScore = GameCenterAsyncRankingManager.GetScoreForPlayerIDAndLeaderboardID(a_Players[i].playerId, "grp.sctd.async.competitive");

			// if the score doesnt exist - load it from the server
			if (l_SomeScore == null)
			{
				GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(a_Players[i].playerId,
				                                                                   "grp.sctd.async.competitive",
				                                                                   FriendRatingReceived,
				                                                                   false);
			}
			else
			{
				Debug.Log("Player [" + a_Players[i] + "] already has a multiplayer rating score received! Going to load up their single player scores now (adding to the end of the list)!");

				LoadAllSinglePlayerScoresForPlayer(a_Players[i].playerId);
			}
		}
	}

	// when friend scores are received - we just want to get their leaderboard scores for matches completed on all the single player leaderboard
	private void FriendRatingReceived(GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores)
	{
		string l_AllScores = string.Empty;
		if (a_Scores != null)
		{
			foreach (GameCenterScore i_Score in a_Scores)
			{
				l_AllScores += "\n" + i_Score;
			}
		}
		else
		{
			l_AllScores = "\nNULL SCORES";
		}
		
		Debug.Log("%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%%\nJust got a response for request [" + a_Request + "] with scores count of [" +
		          (a_Scores == null ? -1 : a_Scores.Count) + "]." + l_AllScores);

		// get the first score for this players competetiive rating
		if (a_Scores != null && a_Scores.Count > 0)
		{
			GameCenterScore l_Score = a_Scores[0];

			if (l_Score != null)
			{
				Debug.Log("The do have a score! Loading up all their single player scores now (adding to the end of the list)\n" + l_Score);

				LoadAllSinglePlayerScoresForPlayer(a_Request.m_PlayerID);
			}
			else
			{
				Debug.LogWarning("Actual score is null!");
			}
		}
		// if they dont have a score they can skip, such as brand new friend or something like that
		else
		{
			Debug.LogWarning("This friend doesnt have any scores for MP Rating - not loading up their SP scores.");
		}
	}

	// Game Center player data loaded - async loading so call back
	private void GameCenterPlayerDataFailed(string a_Error)
	{
		Debug.LogError("Player data failed to load data with error [" + a_Error + "].");
	}

	// received match data from gamecenter!
	private void GameCenterMatchDataLoaded(byte[] a_Bytes)
	{
		Debug.Log("################################\n\nMatch data loaded at [" + DateTime.Now.ToLongTimeString() +
		          "] with seconds = [" + DateTime.Now.Second + "." + DateTime.Now.Millisecond +
		          "].\n\n################################");

		// save the last bytes received so we can see if its the correct game or not after a delay
		m_LastBytesReceived = a_Bytes;

		// save locally if we have the ID
		if (string.IsNullOrEmpty(m_CurrentMatchID) == false)
		{
			SaveMatchDataLocally(m_CurrentMatchID, a_Bytes);
		}
		else
		{
			Debug.Log("Got bytes data for a match, but current match id is null or empty! Cant save it locally!");
		}

		// if we are quitting a game - complete that
		if (m_MatchToBeRemoved != null)
		{
			bool l_IsMyTurn = false;
			if (m_MatchToBeRemoved.currentParticipant != null &&
			    m_MatchToBeRemoved.currentParticipant.playerId == GameCenterBinding.playerIdentifier())
			{
				l_IsMyTurn = true;
			}

			Debug.Log("Trying to remove match [" + m_MatchToBeRemoved + "]... Your turn = [" + l_IsMyTurn + "].");

			if (l_IsMyTurn)
			{
				// get the number of players that havent lost yet
				List<string> l_AllPlayerIDs = new List<string>();
				string l_NextPlayerToTakeTurn = null;
				bool l_NextPlayerAdded = false;

				string l_EachPlayerInMatch = string.Empty;

				// find this players index
				int l_MyIndex = -1;
				for (int i = 0; i < m_MatchToBeRemoved.participants.Count; ++i)
				{
					if (m_MatchToBeRemoved.participants[i].playerId == GameCenterBinding.playerIdentifier())
					{
						l_MyIndex = i;
						break;
					}
				}

				if (l_MyIndex < 0)
				{
					Debug.LogError("Couldnt find quitting players index!");
				}
				else
				{
					// find next players
					int l_NumParticipants = m_MatchToBeRemoved.participants.Count;
					for (int i = 1; i < l_NumParticipants; ++i)
					{
						int l_Key = i + l_MyIndex;
						if (l_Key >= l_NumParticipants)
						{
							l_Key = l_Key - l_NumParticipants;
						}

						GKTurnBasedParticipant i_Participant = m_MatchToBeRemoved.participants[l_Key];

						// get the first next player - just need one for it to be valid
						if (i_Participant.matchOutcome == GKTurnBasedMatchOutcome.None)
						{
							// first one added is the next player to take a turn
							if (l_NextPlayerAdded == false)
							{
								l_NextPlayerAdded = true;
								l_NextPlayerToTakeTurn = i_Participant.playerId;
							}

							// only ever add a player once
							if (l_AllPlayerIDs.Contains(i_Participant.playerId) == false)
							{
								l_AllPlayerIDs.Add(i_Participant.playerId);
								l_EachPlayerInMatch += i_Participant.playerId + " | ";
							}
						}
					}
				}

				// bug fix - if there is only one player id and it is blank, then total count = 0
				if (l_AllPlayerIDs.Count == 1 && string.IsNullOrEmpty(l_AllPlayerIDs[0]))
				{
					l_AllPlayerIDs.Clear();
					l_EachPlayerInMatch = string.Empty;
				}

				Debug.Log("!!@@## !!@@## You are quitting the game [" + m_MatchToBeRemoved.matchId + "] with next player = [" + l_NextPlayerToTakeTurn + "] and following players = [" + l_EachPlayerInMatch + "].");

				GameCenterTurnBasedBinding.participantQuitInTurnWithOutcome(GKTurnBasedMatchOutcome.Quit,
				                                                            l_AllPlayerIDs.ToArray(),
				                                                            0.0d,
				                                                            l_NextPlayerToTakeTurn,
				                                                            a_Bytes);

				// if there are no players left, just quit out of the turn so the game is marked as completed
				if (l_AllPlayerIDs.Count == 0)
				{
					Debug.Log("!!@@## !!@@## You are quitting out of turn because there are no other players! Game = [" + m_MatchToBeRemoved.matchId + "]!");
					GameCenterTurnBasedBinding.participantQuitOutOfTurnWithOutcome(GKTurnBasedMatchOutcome.Quit);
				}
			}
			else
			{
				Debug.Log("!!@@## !!@@## You are quitting out of turn the game [" + m_MatchToBeRemoved.matchId + "] outside of your turn. This should be fine!");
				GameCenterTurnBasedBinding.participantQuitOutOfTurnWithOutcome(GKTurnBasedMatchOutcome.Quit);
			}

			// do a final removal from my local list of matches and remove it from game center
			CompleteRemovingMatchFromGamecenter(m_MatchToBeRemoved);

			return;
		}

		// see if we have a current match
		if (m_CurrentMatch != null)
		{
			// if( now we have a current match, but no bytes were sent, i.e. first ever real use) - might not be accurate
			if (m_CurrentMatchID != m_MatchJustLoadedInto)
			{
				if (m_DontLoadStraightIntoAsyncGame)
				{
					Debug.Log("Just received game center match data, but I am not going to load straight into it for now.");
				}
				else
				{
					Debug.Log("Game Center match data loaded! Bytes = [" + a_Bytes + "]. Length = [" + (a_Bytes == null ? "NULL" : a_Bytes.Length.ToString()) + "].");

					// save the bytes received
					StartLoadingIntoGameNow(m_CurrentMatchID, a_Bytes);
				}
			}
			else
			{
				Debug.LogError("Just received bytes data for match [" + m_CurrentMatch + "], but you just loaded into it! Not loading back into it again.");
			}
		}
		// else no game, so it is old - just ignore as cant load into it
		else
		{
			Debug.LogError("Just got some bytes, but I dont know what game it is for! Ignoring it...");
		}
	}

	// this is a seperate method so we can wait for a game to load - it can receive a wrong game bytes, then the game and then right game bytes, so if it matches the id, start the deal - all of this is covered in _LoadMatch( Match ) if we just got some bytes
	private void StartLoadingIntoGameNow(string a_CurrentMatchID, byte[] a_Bytes)
	{
		if (a_Bytes != null && a_Bytes.Length > 0)
		{
			Debug.Log("Just loaded match data! Data is [" + a_Bytes + "], length of [" + a_Bytes.Length +
			          "]. Loading up Async Player scene! Num players = " + GameLevelAsyncManager.m_CurrentGCMatch.participants.Count);
			GameLevelAsyncManager.m_AsyncGameData = new AsyncGameData();
			GameLevelAsyncManager.m_AsyncGameData.LoadFromBytes(a_Bytes, true);
			Debug.Log("Data has been populated from bytes!");
		}
		else
		{
			Debug.Log("No bytes exist for this game - probably new game! Resetting the async game data to null...");
			GameLevelAsyncManager.m_AsyncGameData = null;
		}

		// load up level with the data loaded
		Debug.Log("Now going to load into async game - 2");
		m_MatchJustLoadedInto = a_CurrentMatchID;
		GameLevelAsyncManager.LoadIntoAsyncGame(false);
		Debug.Log("Finished loading into async game");
	}

	// failed to load data
	private void GameCenterMatchDataFailed(string a_Error)
	{
		// bug fix - must hide the loading screen if its there
		Debug.LogError("Error loading match data for game center game with error = " + a_Error);

		LoadingScreen.ForciblyHideLoadingScreen();

		PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
		PopupMessageManager.ShowPopup("An error occured loading match data from Game Center. Error:\n\n[" + a_Error +
		                              "].", true, true, true, true);
	}

	// matches have been loaded from the server
	private void GameCenterMatchesLoaded(List<GKTurnBasedMatch> a_Matches)
	{
		Debug.Log("Game Center matches are loaded! Matches = [" + a_Matches + "]. Count = [" +
		                            (a_Matches == null ? "NULL" : a_Matches.Count.ToString()) + "].");

		m_AllGameCenterMatches = a_Matches;

		// check for any person ids that arent known about, i.e. brand new players to be able to query them for their player photo
		List<string> l_PlayerIDsWeNeedToRetrieveData = new List<string>();

		foreach (GKTurnBasedMatch i_Match in a_Matches)
		{
			// award ranking points
			if (i_Match != null &&
			    i_Match.status == GKTurnBasedMatchStatus.Ended)
			{
				GameCenterAsyncRankingManager.AwardRankingPointsForMatch(i_Match);
			}
			
			if (i_Match.participants == null) continue;
			
			foreach (GKTurnBasedParticipant i_Participant in i_Match.participants)
			{
				if (i_Participant == null ||
				    string.IsNullOrEmpty(i_Participant.playerId)) continue;
				
				GameCenterPlayer l_Player = GetGameCenterPlayerFromID(i_Participant.playerId);
				
				// if we dont recognise this player, add them to the ones to load
				if (l_Player == null &&
				    l_PlayerIDsWeNeedToRetrieveData.Contains(i_Participant.playerId) == false)
				{
					l_PlayerIDsWeNeedToRetrieveData.Add(i_Participant.playerId);
				}
			}
		}
		
		// load the player data for each player that we need - async action so handle events on that
		if (l_PlayerIDsWeNeedToRetrieveData.Count > 0)
		{
			GameCenterBinding.loadPlayerData(l_PlayerIDsWeNeedToRetrieveData.ToArray(), false, true);
		}

		// we need to wait until our games/matches have actually loaded...
		GameCenterMatchesListUpdatedEvent();

		// Save locally
		SaveGameCenterMatchesLocally(a_Matches);
	}

	// save all matches locally
	public static void SaveGameCenterMatchesLocally(List<GKTurnBasedMatch> a_Matches)
	{
		try
		{
			string saveString = GKTurnBasedMatch.listToJSON(a_Matches);
			SecurePlayerPrefs.SetString("GameCaching", saveString);
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught saving matches - " + i_Exception.ToString());
		}
	}

	// load all matches saved locally
	public static List<GKTurnBasedMatch> LoadGameCenterMatchesLocally()
	{
		try
		{
			List<GKTurnBasedMatch> l_Matches = new List<GKTurnBasedMatch>();
			if (SecurePlayerPrefs.HasKey("GameCaching"))
			{
				string l_LoadedString = SecurePlayerPrefs.GetString("GameCaching", string.Empty, false);
				l_Matches = GKTurnBasedMatch.listFromJson(l_LoadedString);

				Debug.Log("Loaded a total of [" + l_Matches.Count + "] matches from local saved string of [" + l_LoadedString + "]!");
			}
			
			return l_Matches;
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught loading matches - " + i_Exception.ToString());
			return new List<GKTurnBasedMatch>();
		}
	}

	// save a single game center
	public static void SaveMatchDataLocally(GKTurnBasedMatch a_Match, byte[] a_Data)
	{
		SaveMatchDataLocally(a_Match.matchId, a_Data);
	}
	
	// save match data to player prefs
	public static void SaveMatchDataLocally(string a_MatchID, byte[] a_Data)
	{
		try
		{
			string l_SaveString = System.Convert.ToBase64String(a_Data);

			Debug.Log("Save string of [" + l_SaveString + "] for data [" + a_Data.Length + "] for match [" + a_MatchID + "].");

			SecurePlayerPrefs.SetString("AGDC_" + a_MatchID, l_SaveString);
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught saving match bytes - " + i_Exception.ToString());
		}
	}

	// load a single game center
	public static byte[] LoadMatchDataLocally(GKTurnBasedMatch a_Match)
	{
		return LoadMatchDataLocally(a_Match.matchId);
	}

	// load match data from player prefs
	public static byte[] LoadMatchDataLocally(string a_MatchID)
	{
		try
		{
			if (SecurePlayerPrefs.HasKey("AGDC_" + a_MatchID))
			{
				string l_LoadedString = SecurePlayerPrefs.GetString("AGDC_" + a_MatchID, string.Empty, false);

				Debug.Log("Trying to get bytes from saved string of [" + l_LoadedString + "]...");

				byte[] l_Bytes = System.Convert.FromBase64String(l_LoadedString);

				Debug.Log("Loaded a total of [" + l_Bytes.Length + "] bytes from the string!");

				return l_Bytes;
			}
			else
			{
				Debug.Log("No saved match [" + a_MatchID + "].");
				return null;
			}
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught loading match bytes - " + i_Exception.ToString());
			return null;
		}
	}

	// error occured loading matches
	private void GameCenterMatchesFailed(string a_Error)
	{
		Debug.LogError("Error occured trying to load game center matches! Error = " + a_Error);
	}

	// found a match for text - act as if it was found from a matchmaker
	private void GameCenterFoundMatchmakerGame(GKTurnBasedMatch a_Match)
	{
		Debug.Log("################################\n\nGame Center Found Match at [" + DateTime.Now.ToLongTimeString() +
		          "] with seconds = [" + DateTime.Now.Second + "." + DateTime.Now.Millisecond +
		          "].\n\n################################");

		Debug.Log("Game Center found a matchmaker game! Match = [" + a_Match + "].");

		m_CurrentMatch = a_Match;
		m_CurrentMatchID = a_Match.matchId;

		// save the current match
		GameLevelAsyncManager.m_CurrentGCMatch = m_CurrentMatch;

		// handle if they killed the app while starting an async game and it was delayed - better be safe than TOO sorry :-)
		if (m_DoUpdateGameIsRanked && m_SetGameLoadingIsRanked)
		{
			GameLevelAsyncManager.SetIsRankedMatch(a_Match.matchId);

			m_DoUpdateGameIsRanked = false;
			m_SetGameLoadingIsRanked = false;
		}

		if (m_SetGameLoadingNumRounds >= 0)
		{
			GameLevelAsyncManager.SetNumRoundsForGame(a_Match.matchId, m_SetGameLoadingNumRounds);

			m_SetGameLoadingNumRounds = -1;
		}

		// first see if its a new game - if the first participants last turn date is before 1971 then its a new game - bytes will just be null anyway! Skip waiting for bytes in this case
		bool l_IsANewGame = false;
		if (a_Match.participants != null && a_Match.participants.Count > 0)
		{
			GKTurnBasedParticipant l_Participant = a_Match.participants[0];
			if (l_Participant.lastTurnDate.Year < 1971)
			{
				l_IsANewGame = true;
			}
		}

		// if this is a new game - no bytes data! Start loading into it now!
		if (l_IsANewGame)
		{
			Debug.Log("This is a new game - bytes will be empty anyway! Loading in now!");
			StartLoadingIntoGameNow(a_Match.matchId, new byte[0]);
		}
		else
		{
			// its not a new game, so see if we just received some bytes
			Debug.Log("This is NOT a new game - seeing if you just received bytes for this match...");

			// if( we just got some bytes - see if they are for this game, in which case load straight into it
			if (m_LastBytesReceived != null)
			{
				AsyncGameData l_Data = new AsyncGameData();
				l_Data.LoadFromBytes(m_LastBytesReceived, true);

				// see if the game data is actually for this match
				if (l_Data.m_GameID == a_Match.matchId)
				{
					Debug.Log("The last game data bytes recevied have a match ID of [" + l_Data.m_GameID +
					          "] which matches the match data just received! Loading up this game now! Match = " +
					          a_Match);

					// grab the bytes and load into the game now
					StartLoadingIntoGameNow(a_Match.matchId, m_LastBytesReceived);
				}
				else
				{
					Debug.Log("The last game data bytes received have a match ID of [" + l_Data.m_GameID +
					          "] which does NOT match the game just received! Waiting for the game data to load now and firing off another call to load bytes... Match = [" +
					          a_Match + "].");

					// not our game - so call change match to change the current gama data
					ChangeMatch(a_Match);

					// and reload the current match data so we receive the bytes
					LoadCurrentMatch();
				}
			}
		}
	}

	// removed a match from game center okay! Now update your list and refresh
	private void MatchRemoveFinished()
	{
		Debug.Log("Finished removing a match!");

		GameCenterTurnBasedBinding.loadMatches();
	}

	// failed to remove a match
	private void MatchRemoveFailed(string a_Error)
	{
		Debug.Log("Failed to remove match with error [" + a_Error + "].");

		GameCenterTurnBasedBinding.loadMatches();
	}

	// clear data used when saving your game - need to do this when someone leaves a game - going back to main menu will prevent you being able to leave the game!
	public static void ClearSavedActiveGameData()
	{
		if (m_Instance != null)
		{
			m_Instance._ClearSavedActiveGameData();
		}
	}

	// actual clear data
	private void _ClearSavedActiveGameData()
	{
		m_CurrentMatch = null;
		m_CurrentMatchID = null;
		m_MatchJustLoadedInto = null;
	}

	// save a game center player locally - cache data for first and second speed
	public static void SaveGameCenterPlayerLocally(GameCenterPlayer a_GameCenterPlayer)
	{
		try
		{
			// save if not null, otherwise dont save the player - just log it as a warning
			if (a_GameCenterPlayer != null && string.IsNullOrEmpty(a_GameCenterPlayer.playerId) == false)
			{
				string l_SaveString = a_GameCenterPlayer.SaveToCacheString();
				SecurePlayerPrefs.SetString("GCPC_" + a_GameCenterPlayer.playerId, l_SaveString);
			}
			else
			{
				Debug.Log("Cant save null game center palyer locally!");
			}
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught Saving player - [" + i_Exception.ToString() + "].");
		}
	}

	// load a player locally
	public static GameCenterPlayer LoadGameCenterPlayerByIDLocally(string a_GameCenterID)
	{
		try
		{
			if (SecurePlayerPrefs.HasKey("GCPC_" + a_GameCenterID))
			{
				string l_LoadedString = SecurePlayerPrefs.GetString("GCPC_" + a_GameCenterID, string.Empty, false);

				// if the string isnt empty/null - load it
				if (string.IsNullOrEmpty(l_LoadedString) == false)
				{
					return new GameCenterPlayer(l_LoadedString);
				}
				else
				{
					return null;
				}
			}
			else
			{
				// first time checking the player
				return null;
			}
		}
		catch (Exception i_Exception)
		{
			Debug.LogWarning("Exception caught Loading player - [" + i_Exception.ToString() + "].");
			return null;
		}
	}

	// get a player with specific ID
	private GameCenterPlayer _GetGameCenterPlayerFromID(string a_GameCenterID)
	{
		// first check out cached objects
		if (string.IsNullOrEmpty(a_GameCenterID) == false)
		{
			for (int i = 0; i < m_AllGameCenterPlayers.Count; ++i)
			{
				if (m_AllGameCenterPlayers[i].playerId == a_GameCenterID)
				{
					return m_AllGameCenterPlayers[i];
				}
			}
		}
		else
		{
			// null or empty to return null
			return null;
		}

		// getting here means it isnt cached, so read it from the player pref handler one last time - might have been alreayd downloaded and cached!
		return LoadGameCenterPlayerByIDLocally(a_GameCenterID);
	}

	// static access
	public static GameCenterPlayer GetGameCenterPlayerFromID(string a_GameCenterID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetGameCenterPlayerFromID(a_GameCenterID);
		}
		return null;
	}

	// get all game center players
	private List<GameCenterPlayer> _GetAllGameCenterPlayerData()
	{
		return m_AllGameCenterPlayers;
	}

	// static - get all game center player data
	public static List<GameCenterPlayer> GetAllGameCenterPlayerData()
	{
		if (m_Instance != null)
		{
			return m_Instance._GetAllGameCenterPlayerData();
		}
		return null;
	}

	// get friends only
	private List<GameCenterPlayer> _GetAllGameCenterFriendsData()
	{
		List<GameCenterPlayer> l_Friends = new List<GameCenterPlayer>();

		foreach (GameCenterPlayer i_Player in m_AllGameCenterPlayers)
		{
			if (i_Player == null ||
				i_Player.playerId == GameCenterBinding.playerIdentifier()) continue;

			if (i_Player.isFriend)
			{
				l_Friends.Add(i_Player);
			}
		}

		return l_Friends;
	}

	// static versino
	public static List<GameCenterPlayer> GetAllGameCenterFriendsData()
	{
		if (m_Instance != null)
		{
			return m_Instance._GetAllGameCenterFriendsData();
		}
		return null;
	}

	// remove a match by its id - do a raw-for loop because its likely the same object
	private void RemoveGameCenterMatchByID(string a_MatchID)
	{
		for (int i = m_AllGameCenterMatches.Count - 1; i >= 0; --i)
		{
			// remove it if its the one we are searching for
			if (m_AllGameCenterMatches[i] != null &&
			    m_AllGameCenterMatches[i].matchId == a_MatchID)
			{
				m_AllGameCenterMatches.RemoveAt(i);
			}
		}
	}

	// get a game center match with specific ID from game center
	private GKTurnBasedMatch _GetGameCenterMatchFromID(string a_MatchID)
	{
		foreach (GKTurnBasedMatch i_Match in m_AllGameCenterMatches)
		{
			if (i_Match.matchId == a_MatchID)
			{
				return i_Match;
			}
		}

		return null;
	}

	// static version
	public static GKTurnBasedMatch GetGameCenterMatchFromID(string a_MatchID)
	{
		if (m_Instance != null)
		{
			return m_Instance._GetGameCenterMatchFromID(a_MatchID);
		}
		return null;
	}

	// get all game center matches
	private List<GKTurnBasedMatch> _GetAllGameCenterMatches()
	{
		return m_AllGameCenterMatches;
	}

	// static get all game center matches - for in-game manager to get all bets so we can change them!
	public static List<GKTurnBasedMatch> GetAllGameCenterMatches()
	{
		if (m_Instance != null)
		{
			return m_Instance._GetAllGameCenterMatches();
		}
		return null;
	}

	// change the match you are activly playing with
	private void _ChangeMatch(GKTurnBasedMatch a_Match)
	{
		Debug.Log("Changing match to [" + a_Match + "], [" + a_Match.matchId + "]. Going to load all the scores for all participants now...");

		// get the highest score for each active player in the game
		string l_AllPlayerIDS = "Participants:";
		if (a_Match.participants != null)
		{
			foreach (GKTurnBasedParticipant i_Participant in a_Match.participants)
			{
				if (i_Participant != null &&
				    !string.IsNullOrEmpty(i_Participant.playerId))
				{
					GameCenterAsyncRankingManager.GetScoresForPlayerID(i_Participant.playerId);
				}
				else
				{
					Debug.Log("Cannot get participants scores because they are null or have a null player id!");
				}
				l_AllPlayerIDS += "\n" + i_Participant.playerId + ", " + i_Participant.status + ", " +
				                  i_Participant.matchOutcome + ", " + i_Participant.lastTurnDate;
			}
		}

		Debug.Log(l_AllPlayerIDS);

		// save the current match
		m_CurrentMatch = a_Match;
		m_CurrentMatchID = a_Match.matchId;

		// save the current match
		GameLevelAsyncManager.m_CurrentGCMatch = m_CurrentMatch;

		GameCenterTurnBasedBinding.changeCurrentMatch(a_Match.matchId);
	}

	// static
	public static void ChangeMatch(GKTurnBasedMatch a_Match)
	{
		if (m_Instance != null)
		{
			m_Instance._ChangeMatch(a_Match);
		}
	}

	// load the current match data from the server
	private void _LoadCurrentMatch()
	{
		Debug.Log("Loading current match of [" + m_CurrentMatchID + "].");

		// Now actually send the request to the server to make sure we get the latest game - user may have been playing on ANOTHER device!
		GameCenterTurnBasedBinding.loadMatchData();
	}

	// static version
	public static void LoadCurrentMatch()
	{
		if (m_Instance != null)
		{
			m_Instance._LoadCurrentMatch();
		}
	}

	private void _RemoveMatch(GKTurnBasedMatch a_Match)
	{
		if (a_Match == null)
		{
			Debug.LogWarning("Cannot remove match if it is null!");
			return;
		}

		// announce the event is happening
		OnMatchBeingRemovedEvent(a_Match);

		// change the match actual match data - then in OnTurnBasedMatch data we will test if this is null and run the resolve for me!
		m_MatchToBeRemoved = a_Match;

		// change the match we are pointing towards in gamecenter
		ChangeMatch(a_Match);

		// do the actual removal step in game center when data is loaded
	}

	// complete the removal of a match from game center wherever it was called
	private void CompleteRemovingMatchFromGamecenter(GKTurnBasedMatch a_Match)
	{
		Debug.Log("Finishing removing match from gamecenter... - [" + a_Match + "]");

		// do the actual removal step in game center
		GameCenterTurnBasedBinding.removeMatch(a_Match.matchId);

		// local manager removal so when we load the matches again we dont get this returned too eaaarrrrrllllly\
		RemoveGameCenterMatchByID(a_Match.matchId);

		// and finally make sure we have this quit variable null so if our turn bytes outway us, we dont get stuck in a loop and resend lose thingy
		m_MatchToBeRemoved = null;

		// clear saved data
		_ClearSavedActiveGameData();

		// clear the PUBLIC variable so if we cancel during the in game loading screen it doesnt continue!
		GameLevelAsyncManager.m_CurrentGCMatch = null;

		// reload the matches now - so we see what needs to be done!
		GameCenterTurnBasedBinding.loadMatches();
	}

	// static call - with a match
	public static void RemoveMatch(GKTurnBasedMatch a_Match)
	{
		if (m_Instance != null)
		{
			m_Instance._RemoveMatch(a_Match);
		}
	}

	// static call - with a string match ID - assumes the match ID is real and we have the latest data
	public static void RemoveMatch(string a_MatchID)
	{
		RemoveMatch(GetGameCenterMatchFromID(a_MatchID));
	}
}
