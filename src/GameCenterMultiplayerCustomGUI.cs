/*
 * Drives the multiplayer menu: a list of existing games, a new-game form, a detail view for one
 * game, a friend picker for server games, and a "deleting" screen, only one of which is active at
 * a time. The list mixes games from the JALVIBEX server, which are decoded to work out whose turn
 * it is, with locally stored hotseat matches, and builds one prefab row per game under a grid.
 * Static manager events (Game Center match list updates, match removal, player data arrival) are
 * subscribed while the component is enabled and trigger list rebuilds or name refreshes. Creating
 * a server game is a two-request chain (submit, then list), tracked through
 * m_ServerCallForGameSubmission and m_GameIDToLoadInto. Deletion sets a flag on success so the
 * next list update can leave the deleting screen.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using GALDATIX.Utils;
using GALDATIX.JALVIBEXServer;
using MiniJSON;

public class GameCenterMultiplayerCustomGUI : MonoBehaviour {
	/// <summary>
	/// Prefab cloned once per row by CreateSingleGameInstance; each clone gets this component as
	/// its manager so its buttons can call back into ShowGameInfo and the other list actions.
	/// </summary>
	public GameCenterMultiplayerGameGUI m_SingleGamePrefab;
	
	public UIPanel m_NewGamePanel;
	public UIPanel m_SingleGameInfoPanel;
	public UIPanel m_GameListPanel;
	public UIDraggablePanel m_GameListDraggablePanel;
	public GameObject m_GUIParent;
	
	public UIGrid m_GamesListGrid;
	public GameObject m_GamesMyTurnSeparator;
	public GameObject m_GamesOtherTurnSeparator;
	public GameObject m_GamesGameOverSeparator;
	public GameObject m_GamesHotSeatSeparator;
	
	public UICheckbox m_2PlayerCheckbox;
	public UICheckbox m_3PlayerCheckbox;
	public UICheckbox m_4PlayerCheckbox;
	
	public UICheckbox m_10Rounds;
	public UICheckbox m_20Rounds;
	public UICheckbox m_30Rounds;
	
	public UICheckbox m_OnlineRankedMode;
	public UICheckbox m_OnlineFriendlyMode;
	public UICheckbox m_HotseatMode;
	
	public UIImageButton m_2PlayerImageButton;
	public UIImageButton m_3PlayerImageButton;
	public UIImageButton m_4PlayerImageButton;
	
	public UIImageButton m_10RoundsImageButton;
	public UIImageButton m_20RoundsImageButton;
	public UIImageButton m_30RoundsImageButton;
	
	public UIImageButton m_OnlineRankedModeImageButton;
	public UIImageButton m_OnlineFriendlyModeImageButton;
	public UIImageButton m_HotseatModeImageButton;
	
	public UILabel m_OnlineRankedLabel;
	public UILabel m_OnlineFriendlyLabel;
	
	private Color m_OriginalRankedColor;
	private Color m_OriginalFriendlyColor;
	
	public UILabel m_SingleGameViewTitle;
	public UILabel m_GameCreationDate;
	public UILabel m_LastActionDate;
	public UILabel m_CurrentPlayersTurn;
	public UILabel m_RoundNumber;
	public UILabel m_RankedOrFriendlyLabel;
	
	public UILabel m_DeleteButtonLabel;
	public UILabel m_PlayButtonLabel;
	
	public UIPanel m_JALVIBEXServerPlayerSelectPanel;
	public UIPopupList m_Player2SelectPopup;
	
	public UIPanel m_DeletingGamePanel;
	public GameObject m_DeletingGameCancelButtonParent;
	/// <summary>
	/// Cleared when the deleting screen opens and set by RemoveMatchFinished;
	/// ShouldSwitchToGamesListPanel reads it to decide whether a list update should replace the
	/// deleting screen.
	/// </summary>
	private bool m_HasDeletedGameOK = false;
	
	public MultiplayerGamePlayerView[] m_PlayerViews;
	
	public string m_JsonStringToLoadFrom;
	
	/// <summary>
	/// Every row built by DisplayMultiplayerList, hotseat rows included; it is emptied and rebuilt
	/// on each display, and ReloadExistingGamesDelayed compares it against the server list.
	/// </summary>
	private List<GameCenterMultiplayerGameGUI> m_AllGamesInList = new List<GameCenterMultiplayerGameGUI>();
	
	private GameCenterMultiplayerGameGUI m_GameBeingShown = null;
	
	/// <summary>
	/// Handle of the server request currently in flight for game creation; first the submit, then
	/// the follow-up list request. The response handlers compare against it so they ignore
	/// responses to other requests on the same static events.
	/// </summary>
	private ServerStateObject m_ServerCallForGameSubmission = null;
	/// <summary>
	/// Null while the submit is pending and set to the new game's ID once it is created;
	/// OnServerResponseError uses this to tell which of the two steps failed.
	/// </summary>
	private string m_GameIDToLoadInto = null;
	
	
	/// <summary>
	/// The first checked box in 2, 3, 4 order wins; -1 means no player-count box is checked.
	/// </summary>
	public int NumPlayersSelected
	{
		get
		{
			int retVal = -1;
			if(m_2PlayerCheckbox.isChecked)
			{
				retVal = 2;
			}
			else if(m_3PlayerCheckbox.isChecked)
			{
				retVal = 3;
			}
			else if(m_4PlayerCheckbox.isChecked)
			{
				retVal = 4;
			}
			return retVal;
		}
	}
	
	public bool IsSimpleSelected
	{
		get
		{
			bool retVal = true;
			return retVal;
		}
	}
	
	/// <summary>
	/// Both online modes count as online; StartGame uses this to choose between the server friend
	/// picker and a hotseat game.
	/// </summary>
	public bool IsOnlineSelected
	{
		get
		{
			return m_OnlineRankedMode.isChecked || m_OnlineFriendlyMode.isChecked;
		}
	}
	
	public bool IsRankedGame
	{
		get
		{
			return m_OnlineRankedMode.isChecked;
		}
	}
	
	/// <summary>
	/// The first checked box in 10, 20, 30 order wins; 0 means no round-count box is checked.
	/// </summary>
	public int NumRoundsSelected
	{
		get
		{
			int retVal = 0;
			if(m_10Rounds.isChecked)
			{
				retVal = 10;
			}
			else if(m_20Rounds.isChecked)
			{
				retVal = 20;
			}
			else if(m_30Rounds.isChecked)
			{
				retVal = 30;
			}
			return retVal;
		}
	}
	
	/// <summary>
	/// Saves the two online labels' colours before anything greys them, so
	/// UpdateInternetConnectivity can multiply them by grey and later restore the originals. The
	/// reset anchor is what ResetPosition uses after the list is rebuilt.
	/// </summary>
	private void Awake()
	{
		m_GUIParent.SetActive(false);
		m_GameListDraggablePanel.relativePositionOnReset.x = 0.5f;
		m_OriginalRankedColor = m_OnlineRankedLabel.color;
		m_OriginalFriendlyColor = m_OnlineFriendlyLabel.color;
	}
	
	private void Start()
	{
	}
	
	/// <summary>
	/// The subscribed events are static, so each handler must be removed in OnDisable with the
	/// exact same pairing; otherwise they would keep calling into a disabled or destroyed object.
	/// </summary>
	private void OnEnable()
	{
		GameCenterAsyncGameManager.GameCenterMatchesListUpdated += ReloadExistingGames;
		GameCenterAsyncGameManager.OnMatchBeingRemoved += AsyncGameBeingDeleted;
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived += UpdateSingleGameViewPlayerNames;
		
		GameCenterTurnBasedManager.findMatchProgramaticallyFailedEvent += FindMatchProgramaticallyFailed;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerFailedEvent += FindMatchFailed;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerWasCancelledEvent += FindMatchCancelled;
		
		GameCenterTurnBasedManager.removeMatchFailedEvent += RemoveMatchFailed;
		GameCenterTurnBasedManager.removeMatchFinishedEvent += RemoveMatchFinished;
		
		UpdateInternetConnectivity();
	}
	
	private void OnDisable()
	{
		GameCenterAsyncGameManager.GameCenterMatchesListUpdated -= ReloadExistingGames;
		GameCenterAsyncGameManager.OnMatchBeingRemoved -= AsyncGameBeingDeleted;
		GameCenterAsyncGameManager.NewGameCenterPlayerDataReceived -= UpdateSingleGameViewPlayerNames;
		
		GameCenterTurnBasedManager.findMatchProgramaticallyFailedEvent -= FindMatchProgramaticallyFailed;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerFailedEvent -= FindMatchFailed;
		GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerWasCancelledEvent -= FindMatchCancelled;
		
		GameCenterTurnBasedManager.removeMatchFailedEvent -= RemoveMatchFailed;
		GameCenterTurnBasedManager.removeMatchFinishedEvent -= RemoveMatchFinished;
	}
	
	/// <summary>
	/// The gameObject is captured before the wait so that, after five real-time seconds, the loop
	/// stops if the object has been destroyed (Unity's null check) or deactivated. Otherwise it
	/// refreshes the connectivity state and schedules itself again.
	/// </summary>
	private IEnumerator CheckForInternetConnectivityCoroutine()
	{
		GameObject go = gameObject;
		
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(5.0f));
		
		if(go != null && go.activeInHierarchy)
		{
			UpdateInternetConnectivity();
			
			// Coroutine to check and update the internet connectivity.
			StartCoroutine(CheckForInternetConnectivityCoroutine());
		}
	}
	
	/// <summary>
	/// Online options require network reachability plus an available, authenticated Game Center
	/// player; when online is not allowed, the else branch checks hotseat, clears both online
	/// boxes, and disables their colliders so they cannot be picked.
	/// </summary>
	private void UpdateInternetConnectivity()
	{
		bool hasInternet = (Application.internetReachability != NetworkReachability.NotReachable);
		
		if(!GameCenterBinding.isGameCenterAvailable() || !GameCenterBinding.isPlayerAuthenticated())
		{
			hasInternet = false;
		}
		
		hasInternet = false;
		
		// Check if the online mode should be enabled.
		if(hasInternet)
		{
			m_OnlineFriendlyMode.collider.enabled = true;
			m_OnlineRankedMode.collider.enabled = true;
			m_OnlineFriendlyModeImageButton.target.color = Color.white;
			m_OnlineRankedModeImageButton.target.color = Color.white;
			m_OnlineRankedLabel.color = m_OriginalRankedColor;
			m_OnlineFriendlyLabel.color = m_OriginalFriendlyColor;
			
			// When online becomes available while the ranked option is not active in the
			// hierarchy, the mode is moved from hotseat to ranked.
			if(!m_OnlineRankedMode.gameObject.activeInHierarchy)
			{
				m_HotseatMode.isChecked = false;
				m_OnlineRankedMode.isChecked = true;
			}
		}
		// Force the hotseat mode to be chosen.
		else
		{
			m_HotseatMode.isChecked = true;
			m_OnlineFriendlyMode.isChecked = false;
			m_OnlineRankedMode.isChecked = false;
			m_OnlineFriendlyMode.collider.enabled = false;
			m_OnlineRankedMode.collider.enabled = false;
			m_OnlineFriendlyModeImageButton.target.color = Color.gray;
			m_OnlineRankedModeImageButton.target.color = Color.gray;
			// Multiplying by grey darkens the saved colour instead of replacing it, so the enabled
			// branch can restore the exact original.
			m_OnlineRankedLabel.color = m_OriginalRankedColor * Color.gray;
			m_OnlineFriendlyLabel.color = m_OriginalFriendlyColor * Color.gray;
		}
	}
	
	
	/// <summary>
	/// The work is deferred by a coroutine, so the rebuild check runs a frame after the match list
	/// event fires.
	/// </summary>
	private void ReloadExistingGames()
	{
		StartCoroutine(ReloadExistingGamesDelayed());
	}
	
	/// <summary>
	/// Starts at DateTime.MinValue and takes the latest of every participant's last turn date and
	/// the match creation date. A match with no turns yet therefore reports its creation date.
	/// </summary>
	private static DateTime GetMostRecentActionTimeFromMatch(GKTurnBasedMatch a_Match)
	{
		DateTime retVal = DateTime.MinValue;
		
		foreach(GKTurnBasedParticipant iterate_Participant in a_Match.participants)
		{
			if(iterate_Participant.lastTurnDate > retVal)
			{
				retVal = iterate_Participant.lastTurnDate;
			}
		}
		if(a_Match.creationDate > retVal)
		{
			retVal = a_Match.creationDate;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Comparison for List.Sort: null matches sort before non-null ones, and the others sort newest
	/// first, because b is compared to a.
	/// </summary>
	private static int SortGameByLastActionTime(GKTurnBasedMatch a, GKTurnBasedMatch b)
	{
		if(a == null)
		{
			if(b == null)
			{
				return 0;
			}
			else
			{
				return -1;
			}
		}
		else if(b == null)
		{
			return 1;
		}
		
		DateTime aMostRecentActionTime = GetMostRecentActionTimeFromMatch(a);
		DateTime bMostRecentActionTime = GetMostRecentActionTimeFromMatch(b);
		
		return bMostRecentActionTime.CompareTo(aMostRecentActionTime);
	}
	
	/// <summary>
	/// Rebuilds only if the menu is open and the server list differs from the shown rows: a
	/// different count, a server game with no row of the same ID, or a row whose stored game data
	/// string differs from the server's. The first difference stops the scan.
	/// </summary>
	private IEnumerator ReloadExistingGamesDelayed()
	{
		yield return null;
		
		if(m_GUIParent.activeSelf)
		{
			bool hasNewGames = false;
			
			
			List<GameData> allJALVIBEXServerGames = JALVIBEXServerAsyncGameManager.AllJALVIBEXServerGames;
			// Because hotseat rows are also in m_AllGamesInList, any hotseat game makes the counts
			// differ here.
			if(m_AllGamesInList.Count != allJALVIBEXServerGames.Count)
			{
				hasNewGames = true;
			}
			else
			{
				foreach(GameData iterate_GameData in allJALVIBEXServerGames)
				{
					if(iterate_GameData == null)
					{
						continue;
					}
					
					bool hasMatch = false;
					foreach(GameCenterMultiplayerGameGUI iterate_GUI in m_AllGamesInList)
					{
						GameData guiGame = iterate_GUI.GetJALVIBEXGameData();
						if(guiGame != null && guiGame.m_GameID == iterate_GameData.m_GameID)
						{
							hasMatch = true;
							if(guiGame.m_GameData != iterate_GameData.m_GameData)
							{
								hasNewGames = true;
							}
							break;
						}
					}
					if(!hasMatch)
					{
						hasNewGames = true;
					}
					if(hasNewGames)
					{
						break;
					}
				}
			}
			
			// If a deletion has just succeeded while the deleting screen is up, the list panel is
			// forced back into view; otherwise the list is rebuilt only when it is already the
			// visible panel.
			if(hasNewGames)
			{
				if(ShouldSwitchToGamesListPanel())
				{
					ShowExistingGameList();
				}
				else
				{
					RefreshExistingGameList();
				}
			}
		}
	}
	
	/// <summary>
	/// Registers the new row in m_AllGamesInList at creation, so the next DisplayMultiplayerList
	/// can destroy it.
	/// </summary>
	private GameCenterMultiplayerGameGUI CreateSingleGameInstance()
	{
		GameObject newPanelObj = GameObject.Instantiate(m_SingleGamePrefab.gameObject) as GameObject;
		GameCenterMultiplayerGameGUI newPanel = newPanelObj.GetComponent<GameCenterMultiplayerGameGUI>();
		newPanel.m_Manager = this;
		
		m_AllGamesInList.Add(newPanel);
		
		return newPanel;
	}
	
	
	/// <summary>
	/// Shows the list at once from cached data, then asks Game Center to reload matches; when that
	/// finishes, GameCenterMatchesListUpdated triggers ReloadExistingGames.
	/// </summary>
	public void MultiplayerPressed()
	{
		m_GUIParent.SetActive(true);
		ShowExistingGameList();
		
		GameCenterTurnBasedBinding.loadMatches();
	}
	
	private void CloseMultiplayerPressed()
	{
		m_GUIParent.SetActive(false);
	}
	
	
	/// <summary>
	/// Coroutine that tears down and rebuilds the list in this section order: my turn, other
	/// players' turn, hotseat, then finished games. Each non-empty section gets its separator
	/// followed by its rows, and every child gets a zero-padded index prefix in its name so names
	/// reflect display order.
	/// </summary>
	private IEnumerator DisplayMultiplayerList()
	{
		// Separators are moved out of the grid first so they survive the row teardown and are not
		// counted as grid children while they are not needed.
		m_GamesMyTurnSeparator.transform.parent = m_GamesListGrid.transform.parent;
		m_GamesOtherTurnSeparator.transform.parent = m_GamesListGrid.transform.parent;
		m_GamesGameOverSeparator.transform.parent = m_GamesListGrid.transform.parent;
		m_GamesHotSeatSeparator.transform.parent = m_GamesListGrid.transform.parent;
		
		// Removes any earlier "NN_" prefix from each separator name, so repeated rebuilds do not
		// stack prefixes such as "03_01_".
		string gameObjectName = m_GamesMyTurnSeparator.gameObject.name;
		int underscoreIndex = gameObjectName.IndexOf('_');
		if(underscoreIndex >= 0)
		{
			m_GamesMyTurnSeparator.gameObject.name = gameObjectName.Substring(underscoreIndex + 1, gameObjectName.Length - (underscoreIndex + 1));
		}
		
		gameObjectName = m_GamesOtherTurnSeparator.gameObject.name;
		underscoreIndex = gameObjectName.IndexOf('_');
		if(underscoreIndex >= 0)
		{
			m_GamesOtherTurnSeparator.gameObject.name = gameObjectName.Substring(underscoreIndex + 1, gameObjectName.Length - (underscoreIndex + 1));
		}
		
		gameObjectName = m_GamesGameOverSeparator.gameObject.name;
		underscoreIndex = gameObjectName.IndexOf('_');
		if(underscoreIndex >= 0)
		{
			m_GamesGameOverSeparator.gameObject.name = gameObjectName.Substring(underscoreIndex + 1, gameObjectName.Length - (underscoreIndex + 1));
		}
		
		gameObjectName = m_GamesHotSeatSeparator.gameObject.name;
		underscoreIndex = gameObjectName.IndexOf('_');
		if(underscoreIndex >= 0)
		{
			m_GamesHotSeatSeparator.gameObject.name = gameObjectName.Substring(underscoreIndex + 1, gameObjectName.Length - (underscoreIndex + 1));
		}
		
		// Destroy takes effect at the end of the frame, which is why the method waits a frame
		// before calling Reposition below.
		for(int i = m_AllGamesInList.Count - 1; i >= 0; i--)
		{
			Destroy(m_AllGamesInList[i].gameObject);
		}
		m_AllGamesInList.Clear();
		
		// Load up the games from the JALVIBEX Server.
		List<GameData> allJALVIBEXServerGames = JALVIBEXServerAsyncGameManager.AllJALVIBEXServerGames;
		
		// Split these up into my games and other players games.
		List<GameData> myMatches = new List<GameData>();
		List<GameData> otherPlayersMatches = new List<GameData>();
		List<GameData> gameOverMatches = new List<GameData>();
		if(allJALVIBEXServerGames != null)
		{
			foreach(GameData game in allJALVIBEXServerGames)
			{
				if(game.m_GameStatus == GameData.Status.Complete)
				{
					gameOverMatches.Add(game);
				}
				else
				{
					bool gameIsYourTurn = false;
					// Game data is Base64 text; an empty value or the literal "null" means no turn
					// has been stored yet.
					if(!String.IsNullOrEmpty(game.m_GameData) && game.m_GameData.ToLower() != "null")
					{
						// Load the game data into the asyncgame object.
						byte[] gameBytes = System.Convert.FromBase64String(game.m_GameData);
						AsyncGameData gameData = new AsyncGameData();
						gameData.m_GameIsHotseat = false;
						gameData.LoadFromBytes(gameBytes, false);
						
						if(gameData.m_LoadedSuccessfully)
						{
							// It is your turn when the player at the decoded current index has the
							// current user's ID; the count check keeps the index inside the player
							// list.
							if(game.m_Players != null && game.m_Players.Count > gameData.m_CurrentPlayerIndex)
							{
								if(game.m_Players[gameData.m_CurrentPlayerIndex].m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID)
								{
									gameIsYourTurn = true;
								}
							}
						}
						else
						{
							Debug.LogWarning("Error loading game data for game [" + game + "] with data [" + game.m_GameData + "].");
						}
					}
					else
					{
						// With no stored state, the game is treated as being at its start, so it
						// is your turn only if you are the first listed player.
						if(game.m_Players != null && game.m_Players.Count > 0)
						{
							if(game.m_Players[0].m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID)
							{
								gameIsYourTurn = true;
							}
						}
					}
					
					if(gameIsYourTurn)
					{
						myMatches.Add(game);
					}
					else
					{
						otherPlayersMatches.Add(game);
					}
				}
			}
		}
		else
		{
			Debug.LogWarning("All JALVIBEX Game Data list is null!");
		}
		
		// Hotseat matches come from local storage by ID; IDs whose match data is missing are
		// skipped. The dictionary keeps each match's ID for SetHotSeatMatch.
		List<GKTurnBasedMatch> hotSeatMatches = new List<GKTurnBasedMatch>();
		List<int> allHotseatMatchIDs = GameLevelAsyncManager.GetAllPossibleHotseatGames();
		Dictionary<GKTurnBasedMatch, int> hotseatMatchToIDDict = new Dictionary<GKTurnBasedMatch, int>();
		foreach(int iterate_HotseatGameID in allHotseatMatchIDs)
		{
			GKTurnBasedMatch hotseatMatch = GameLevelAsyncManager.GetHotseatGameMatchData(iterate_HotseatGameID);
			if(hotseatMatch != null)
			{
				hotSeatMatches.Add(hotseatMatch);
				hotseatMatchToIDDict[hotseatMatch] = iterate_HotseatGameID;
			}
		}
		
		// Shared across all four sections so that names number every separator and row in a single
		// sequence.
		int currentIndex = 0;
		
		// Show all my matches.
		if(myMatches.Count > 0)
		{
			m_GamesMyTurnSeparator.SetActive(true);
			// The separator takes the next index before its rows do, so it sorts ahead of them by
			// name, for example "00_" for the separator and "01_", "02_" for two rows.
			m_GamesMyTurnSeparator.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + m_GamesMyTurnSeparator.gameObject.name;
			m_GamesMyTurnSeparator.transform.parent = m_GamesListGrid.transform;
			
			for(int i = 0; i < myMatches.Count; i++)
			{
				GameCenterMultiplayerGameGUI singleGame = CreateSingleGameInstance();
				singleGame.transform.parent = m_GamesListGrid.transform;
				singleGame.transform.localPosition = Vector3.zero;
				singleGame.transform.localScale = Vector3.one;
				singleGame.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + singleGame.gameObject.name;
				singleGame.SetTurnBasedMatch(myMatches[i]);
			}
		}
		else
		{
			m_GamesMyTurnSeparator.SetActive(false);
		}
		
		// Show all other players matches.
		if(otherPlayersMatches.Count > 0)
		{
			m_GamesOtherTurnSeparator.SetActive(true);
			m_GamesOtherTurnSeparator.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + m_GamesOtherTurnSeparator.gameObject.name;
			m_GamesOtherTurnSeparator.transform.parent = m_GamesListGrid.transform;
			
			for(int i = 0; i < otherPlayersMatches.Count; i++)
			{
				GameCenterMultiplayerGameGUI singleGame = CreateSingleGameInstance();
				singleGame.transform.parent = m_GamesListGrid.transform;
				singleGame.transform.localPosition = Vector3.zero;
				singleGame.transform.localScale = Vector3.one;
				singleGame.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + singleGame.gameObject.name;
				singleGame.SetTurnBasedMatch(otherPlayersMatches[i]);
			}
		}
		else
		{
			m_GamesOtherTurnSeparator.SetActive(false);
		}
		
		// Show all hot seat matches.
		if(hotSeatMatches.Count > 0)
		{
			m_GamesHotSeatSeparator.SetActive(true);
			m_GamesHotSeatSeparator.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + m_GamesHotSeatSeparator.gameObject.name;
			m_GamesHotSeatSeparator.transform.parent = m_GamesListGrid.transform;
			
			for(int i = 0; i < hotSeatMatches.Count; i++)
			{
				GameCenterMultiplayerGameGUI singleGame = CreateSingleGameInstance();
				singleGame.transform.parent = m_GamesListGrid.transform;
				singleGame.transform.localPosition = Vector3.zero;
				singleGame.transform.localScale = Vector3.one;
				singleGame.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + singleGame.gameObject.name;
				singleGame.SetHotSeatMatch(hotSeatMatches[i], hotseatMatchToIDDict[hotSeatMatches[i]]);
			}
		}
		else
		{
			m_GamesHotSeatSeparator.SetActive(false);
		}
		
		// Show all the games that have finished.
		if(gameOverMatches.Count > 0)
		{
			m_GamesGameOverSeparator.SetActive(true);
			m_GamesGameOverSeparator.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + m_GamesGameOverSeparator.gameObject.name;
			m_GamesGameOverSeparator.transform.parent = m_GamesListGrid.transform;
			
			for(int i = 0; i < gameOverMatches.Count; i++)
			{
				GameCenterMultiplayerGameGUI singleGame = CreateSingleGameInstance();
				singleGame.transform.parent = m_GamesListGrid.transform;
				singleGame.transform.localPosition = Vector3.zero;
				singleGame.transform.localScale = Vector3.one;
				singleGame.gameObject.name = GetStringFromCurrentIndex(currentIndex++) + singleGame.gameObject.name;
				singleGame.SetTurnBasedMatch(gameOverMatches[i]);
			}
		}
		else
		{
			m_GamesGameOverSeparator.SetActive(false);
		}
		
		// Scrolls the list back to its reset position after the contents change.
		m_GameListDraggablePanel.ResetPosition();
		
		if(myMatches.Count == 0 && otherPlayersMatches.Count == 0 && gameOverMatches.Count == 0 && hotSeatMatches.Count == 0)
		{
			Debug.LogWarning("No matches found!");
		}
		
		// Waits one frame for the destroyed rows to disappear, so the grid only lays out the new
		// children.
		yield return null;
		
		m_GamesListGrid.Reposition();
	}
	
	/// <summary>
	/// Pads 0 to 9 to two digits so that string order matches numeric order up to 99: 3 gives "03_"
	/// and 12 gives "12_".
	/// </summary>
	private string GetStringFromCurrentIndex(int a_CurrentIndex)
	{
		if(a_CurrentIndex >= 0 && a_CurrentIndex < 10)
		{
			return "0" + a_CurrentIndex + "_";
		}
		
		return a_CurrentIndex + "_";
	}
	
	private void NewGamePressed()
	{
		m_GameListPanel.gameObject.SetActive(false);
		m_GameListDraggablePanel.gameObject.SetActive(false);
		m_NewGamePanel.gameObject.SetActive(true);
		m_SingleGameInfoPanel.gameObject.SetActive(false);
		m_JALVIBEXServerPlayerSelectPanel.gameObject.SetActive(false);
		m_DeletingGamePanel.gameObject.SetActive(false);
	}
	
	private void JALVIBEXPlayMatchmaking()
	{
		Debug.Log("Now going to do matchmaking for JALVIBEX Server...");
	}
	
	/// <summary>
	/// Builds a two-player create request with the current user first and the picked friend second.
	/// The game is loaded after the submit callback and the list callback that follows it, with a
	/// loading screen shown until then.
	/// </summary>
	private void JALVIBEXPlayFriends()
	{
		Debug.Log("Now going to create a two player game with you as player 1, and player 2 = [" + m_Player2SelectPopup.selection + "].");
		
		// Create the game - then on the callback load into the specific game that was created.
		GameData createGameData = new GameData();
		createGameData.m_Action = GameData.Action.Create;
		createGameData.m_AllowSpectators = true;
		createGameData.m_GameData = String.Empty;
		createGameData.m_Players = new List<GameData.GamePlayer>();
		
		GameData.GamePlayer playerOne = new GameData.GamePlayer();
		playerOne.m_UserID = JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID;
		playerOne.m_Role = GameData.GamePlayer.Role.Player;
		playerOne.m_Alert = false;
		playerOne.m_Active = true;
		
		GameData.GamePlayer playerTwo = new GameData.GamePlayer();
		playerTwo.m_UserID = m_Player2SelectPopup.selection;
		
		playerTwo.m_Role = GameData.GamePlayer.Role.Player;
		playerTwo.m_Alert = false;
		playerTwo.m_Active = true;
		
		createGameData.m_Players.Add(playerOne);
		createGameData.m_Players.Add(playerTwo);
		
		// The handlers are added before the request is sent so that a fast response is not missed;
		// each one removes itself once it handles the matching request.
		JALVIBEXServerManager.OnGameSubmitted += OnGameSubmittedLoadIntoLevel;
		JALVIBEXServerManager.OnServerResponseError += OnServerResponseError;
		m_ServerCallForGameSubmission = JALVIBEXServerCommunication.GameSubmitAsync(createGameData);
		
		LoadingScreen.ShowGenericLoadingScreen();
	}
	
	/// <summary>
	/// The check ignores errors from unrelated requests. Every handler in the chain is
	/// unsubscribed, whichever step failed, then the state is cleared and a popup is shown.
	/// </summary>
	private void OnServerResponseError(ServerStateObject a_SSO, string a_Response, string a_ErrorMessage)
	{
		if(a_SSO == m_ServerCallForGameSubmission)
		{
			JALVIBEXServerManager.OnGameSubmitted -= OnGameSubmittedLoadIntoLevel;
			JALVIBEXServerManager.OnGameList -= OnGameListLoadIntoLevel;
			JALVIBEXServerManager.OnServerResponseError -= OnServerResponseError;
			
			Debug.LogError("Error loading up this new game. Response = [" + a_Response + ", error message = [" + a_ErrorMessage + "]!");
			
			string errorString = string.Empty;
			// A null target ID means the failure came from the submit step; a set ID means the
			// game was created but the list request failed.
			if(m_GameIDToLoadInto == null)
			{
				errorString = "Could not submit new game";
			}
			else
			{
				errorString = "Could not list your games";
			}
			
			m_ServerCallForGameSubmission = null;
			m_GameIDToLoadInto = null;
			LoadingScreen.ForciblyHideLoadingScreen();
			
			PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
			PopupMessageManager.ShowPopup("Game could not be created. Error [" + errorString + "].", true, true, true, true);
		}
	}
	
	/// <summary>
	/// Stores the created game's ID, then requests the full game list, because the game is loaded
	/// from the list entry. The same field now holds the list request handle.
	/// </summary>
	private void OnGameSubmittedLoadIntoLevel(ServerStateObject a_SSO, GameData a_GameData)
	{
		if(a_SSO == m_ServerCallForGameSubmission)
		{
			JALVIBEXServerManager.OnGameSubmitted -= OnGameSubmittedLoadIntoLevel;
			
			m_GameIDToLoadInto = a_GameData.m_GameID;
			
			JALVIBEXServerManager.OnGameList += OnGameListLoadIntoLevel;
			m_ServerCallForGameSubmission = JALVIBEXServerCommunication.GameListAsync();
		}
	}
	
	/// <summary>
	/// Finds the newly created game by ID in the returned list and loads into it. If the ID is
	/// absent, the loading screen is hidden and a "Not in game list" popup is shown.
	/// </summary>
	private void OnGameListLoadIntoLevel(ServerStateObject a_SSO, List<GameData> a_GameData)
	{
		if(a_SSO == m_ServerCallForGameSubmission)
		{
			m_ServerCallForGameSubmission = null;
			
			JALVIBEXServerManager.OnGameList -= OnGameListLoadIntoLevel;
			JALVIBEXServerManager.OnServerResponseError -= OnServerResponseError;
			
			Debug.Log("got game list response - finding your game...");
			
			foreach(GameData iterate_Game in a_GameData)
			{
				if(iterate_Game.m_GameID == m_GameIDToLoadInto)
				{
					m_GameIDToLoadInto = null;
					
					LoadIntoJALVIBEXServerGame(iterate_Game);
					return;
				}
			}
			
			Debug.LogWarning("Couldnt find a game with id [" + m_GameIDToLoadInto + "].");
			
			m_GameIDToLoadInto = null;
			LoadingScreen.ForciblyHideLoadingScreen();
			
			PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
			PopupMessageManager.ShowPopup("Game could not be created. Error [Not in game list].", true, true, true, true);
		}
	}
	
	/// <summary>
	/// Sets the server game as current and clears the Game Center match and decoded data first, so
	/// the async manager loads from the server entry alone.
	/// </summary>
	private void LoadIntoJALVIBEXServerGame(GameData a_GameData)
	{
		Debug.Log("Now loading into game [" + a_GameData + "].");
		
		GameLevelAsyncManager.m_CurrentJALVIBEXGame = a_GameData;
		GameLevelAsyncManager.m_CurrentGCMatch = null;
		GameLevelAsyncManager.m_AsyncGameData = null;
		
		GameLevelAsyncManager.LoadIntoAsyncGame(false);
	}
	
	private void FindMatchFailed(string a_Error)
	{
		Debug.Log("Find match with GameCenter failed with error [" + a_Error + "].");
		LoadingScreen.ForciblyHideLoadingScreen();
	}
	
	private void FindMatchProgramaticallyFailed(string a_Error)
	{
		Debug.Log("Find match programmatically with GameCenter failed with error [" + a_Error + "].");
		LoadingScreen.ForciblyHideLoadingScreen();
		PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
		PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("NoInternet"), true, true, true, true);
	}
	
	private void FindMatchCancelled()
	{
		Debug.Log("Find match with GameCenter cancelled.");
		LoadingScreen.ForciblyHideLoadingScreen();
		
		PopupMessageManager.HidePopup();
	}
	
	private void JALVIBEXServerPlayerBack()
	{
		NewGamePressed();
	}
	
	private void NewGameBackPressed()
	{
		ShowExistingGameList();
	}
	
	public void HotseatGameDeleted()
	{
		ShowExistingGameList();
	}
	
	/// <summary>
	/// Called when a match is about to be removed; it switches to the deleting screen until the
	/// list update or a removal failure moves the view on.
	/// </summary>
	public void AsyncGameBeingDeleted(GKTurnBasedMatch a_Match)
	{
		ShowGameBeingDeleted();
	}
	
	/// <summary>
	/// Rebuilds only while the list panel is the visible one, so an update does not pull the user
	/// out of another panel.
	/// </summary>
	private void RefreshExistingGameList()
	{
		if(m_GameListPanel.gameObject.activeSelf)
		{
			ShowExistingGameList();
		}
	}
	
	private void ShowExistingGameList()
	{
		Debug.Log("Showing existing game list now...");
		m_GameListPanel.gameObject.SetActive(true);
		m_GameListDraggablePanel.gameObject.SetActive(true);
		m_NewGamePanel.gameObject.SetActive(false);
		m_SingleGameInfoPanel.gameObject.SetActive(false);
		m_JALVIBEXServerPlayerSelectPanel.gameObject.SetActive(false);
		m_DeletingGamePanel.gameObject.SetActive(false);
		
		Debug.Log("About to start coroutine...");
		StartCoroutine(DisplayMultiplayerList());
	}
	
	/// <summary>
	/// Online modes open the friend picker for a server game; hotseat starts a local game directly.
	/// </summary>
	private void StartGame()
	{
		if(IsOnlineSelected)
		{
			PlayGameJALVIBEXServerAsync();
		}
		else
		{
			PlayGameHotseat();
		}
	}
	
	/// <summary>
	/// Fills the player-two popup with the user IDs from accepted friend requests only. The first
	/// one is preselected; with none, the popup is left with an empty list.
	/// </summary>
	private void PlayGameJALVIBEXServerAsync()
	{
		m_GameListPanel.gameObject.SetActive(false);
		m_GameListDraggablePanel.gameObject.SetActive(false);
		m_NewGamePanel.gameObject.SetActive(false);
		m_SingleGameInfoPanel.gameObject.SetActive(false);
		m_JALVIBEXServerPlayerSelectPanel.gameObject.SetActive(true);
		m_DeletingGamePanel.gameObject.SetActive(false);
		
		List<JALVIBEXServerFriendRequest> allFriendRequests = JALVIBEXServerAsyncGameManager.FriendRequests;
		List<string> allFriends = new List<string>();
		foreach(JALVIBEXServerFriendRequest iterate_FriendRequest in allFriendRequests)
		{
			if(iterate_FriendRequest.m_Status == JALVIBEXServerFriendRequest.Status.Accepted)
			{
				allFriends.Add(iterate_FriendRequest.m_UserID);
			}
		}
		m_Player2SelectPopup.items = allFriends;
		if(allFriends.Count > 0)
		{
			m_Player2SelectPopup.selection = allFriends[0];
		}
	}
	
	/// <summary>
	/// Copies the selected round count and ranked flag into the static fields read by the
	/// game-level and Game Center managers, then logs and goes no further.
	/// </summary>
	private void PlayGameAsync()
	{
		Debug.Log("You have selected to play a game with [" + NumPlayersSelected + "] players, [" + (IsRankedGame ? "Ranked" : "Friendly") + "], [" + (IsSimpleSelected ? "Simple" : "Advanced") + " mode], and [" + NumRoundsSelected + "] rounds.");
		
		if(Google.analytics != null)
		{
			Google.analytics.logPageView("/SiegecraftTD v1.0.3 MP Play Game " + NumPlayersSelected + " Players " + (IsRankedGame ? "Ranked" : "Friendly") + " " + NumRoundsSelected  + " Rounds");
			Google.analytics.logEvent("/SiegecraftTD v1.0.3", "Game", "Click", "MP Play Game " + NumPlayersSelected + " Players " + (IsRankedGame ? "Ranked" : "Friendly") + " " + NumRoundsSelected  + " Rounds", NumPlayersSelected);
		}
		
		uint additionalPlayerGroup = GetPlayerGroupFromSettings(IsSimpleSelected, NumRoundsSelected, IsRankedGame);
		
		GameLevelAsyncManager.m_NumRoundsForGame = NumRoundsSelected;
		
		GameLevelAsyncManager.m_IsRankedGame = IsRankedGame;
		GameLevelAsyncManager.m_HasSetRankedGame = true;
		
		GameCenterAsyncGameManager.m_SetGameLoadingNumRounds = NumRoundsSelected;
		GameCenterAsyncGameManager.m_SetGameLoadingIsRanked = IsRankedGame;
		GameCenterAsyncGameManager.m_DoUpdateGameIsRanked = true;
		
		Debug.Log("Not handling this platform properly - giving up for multiplayer game!");
	}
	
	/// <summary>
	/// Captures the gameObject before waiting. If the object still exists after the delay, the
	/// scene has not changed, so loading is treated as failed and the user returns to the list with
	/// an error popup.
	/// </summary>
	private IEnumerator GiveUpLoadingDelayed(float a_Delay)
	{
		GameObject thisGo = gameObject;
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));
		Debug.Log("Finished waiting for [" + a_Delay + "]. ThisGO = [" + thisGo + "].");
		if(thisGo != null)
		{
			Debug.Log("ThisGO is still active after " + a_Delay + " seconds, which means you have not left the scene! Giving up on loading...");
			ShowExistingGameList();
			LoadingScreen.ForciblyHideLoadingScreen();
			PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
			PopupMessageManager.ShowPopup("An error occured when trying to make a new game. Check your games list for a new game, and try again.", true, true, true, true);
		}
		else
		{
			Debug.Log("ThisGO has been destroyed - loaded in OK!");
		}
	}
	
	/// <summary>
	/// The loading screen is shown first; the real start runs after a one-second real-time delay in
	/// PlayGameHotseatDelayed.
	/// </summary>
	private void PlayGameHotseat()
	{
		Debug.Log("You have selected to play a HOTSEAT game with [" + NumPlayersSelected + "] players, [" + (IsSimpleSelected ? "Simple" : "Advanced") + " mode], and [" + NumRoundsSelected + "] rounds.");
		
		LoadingScreen.ShowGenericLoadingScreen();
		StartCoroutine(PlayGameHotseatDelayed(1.0f));
	}
	
	private IEnumerator PlayGameHotseatDelayed(float a_Delay)
	{
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(a_Delay));
		
		if(Google.analytics != null)
		{
			Google.analytics.logPageView("/SiegecraftTD v1.0.3 MP Hotseat Play Game " + NumPlayersSelected + " Players " + NumRoundsSelected  + " Rounds");
			Google.analytics.logEvent("/SiegecraftTD v1.0.3", "Game", "Click", "MP Hotseat Play Game " + NumPlayersSelected + " Players " + NumRoundsSelected  + " Rounds", NumPlayersSelected);
		}
		
		GameLevelAsyncManager.m_NumRoundsForGame = NumRoundsSelected;
		// The new hotseat ID is one more than the largest existing ID, or 1 if there are none. For
		// example, existing IDs {3, 7} give 8. Because the search starts at 0, negative IDs never
		// raise it.
		int gameID = 0;
		List<int> existingHotseatGameIDs = GameLevelAsyncManager.GetAllPossibleHotseatGames();
		foreach(int existingGame in existingHotseatGameIDs)
		{
			if(existingGame >= gameID)
			{
				gameID = existingGame;
			}
		}
		gameID += 1;
		
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(gameID, NumPlayersSelected);
	}
	
	/// <summary>
	/// Encodes the rounds into a group number and adds 1 for ranked games; the simple flag is not
	/// used. For example, 20 rounds ranked gives 21, and 20 rounds friendly gives 20.
	/// </summary>
	public static uint GetPlayerGroupFromSettings(bool a_IsSimple, int a_NumRounds, bool a_IsRanked)
	{
		uint playerGroup = 0;
		
		playerGroup = (uint)a_NumRounds;
		
		if(a_IsRanked)
		{
			playerGroup += 1;
		}
		
		return playerGroup;
	}
	
	/// <summary>
	/// Recovers the rounds by clearing the low bit set for ranked games, which works because round
	/// counts are even. For example, 21 &amp; ~1 gives 20 and 20 gives 20. The simple flag always
	/// comes back true.
	/// </summary>
	public static void GetSettingsFromPlayerGroup(uint a_PlayerGroup, out bool a_IsSimple, out int a_NumRounds)
	{
		a_IsSimple = true;
		a_NumRounds = (int)(a_PlayerGroup & ~1u);
	}
	
	private void OnOptionChecked()
	{
		ShowDownImageButtons();
	}
	
	private void ShowDownImageButtons()
	{	
		ShowDownImageButton(m_2PlayerImageButton, m_2PlayerCheckbox);
		ShowDownImageButton(m_3PlayerImageButton, m_3PlayerCheckbox);
		ShowDownImageButton(m_4PlayerImageButton, m_4PlayerCheckbox);

		ShowDownImageButton(m_10RoundsImageButton, m_10Rounds);
		ShowDownImageButton(m_20RoundsImageButton, m_20Rounds);
		ShowDownImageButton(m_30RoundsImageButton, m_30Rounds);

		ShowDownImageButton(m_OnlineRankedModeImageButton, m_OnlineRankedMode);
		ShowDownImageButton(m_OnlineFriendlyModeImageButton, m_OnlineFriendlyMode);
		ShowDownImageButton(m_HotseatModeImageButton, m_HotseatMode);

		UpdateInternetConnectivity();
	}
	
	/// <summary>
	/// A checked option shows its pressed sprite with its collider and button disabled, so the
	/// selected choice cannot be clicked again; unchecked options go back to normal and clickable.
	/// </summary>
	private void ShowDownImageButton(UIImageButton a_ImageButton, UICheckbox a_Checkbox)
	{
		if(a_Checkbox.isChecked)
		{
			a_ImageButton.target.spriteName = a_ImageButton.pressedSprite;
			a_ImageButton.collider.enabled = false;
			a_ImageButton.enabled = false;
		}
		else
		{
			a_ImageButton.target.spriteName = a_ImageButton.normalSprite;
			a_ImageButton.collider.enabled = true;
			a_ImageButton.enabled = true;
		}
	}
	
	private void OnShowMultiplayerLeaderboard()
	{
	}
	
	private void OnShowMultiplayerGames()
	{
		Debug.Log("Opening game center GUI!");
		
		// Find random match with the maximum number of players.
		GameCenterTurnBasedBinding.findMatch(2, 4, true);
	}
	
	private void OnShowMultiplayerTutorial()
	{
		GameLevelAsyncManager.LoadIntoMultiplayerTutorial();
	}
	
	private void SingleGameBackPressed()
	{
		m_GameBeingShown = null;
		ShowExistingGameList();
	}
	
	/// <summary>
	/// Fills the detail panel from either the Game Center match or the JALVIBEX server data, with
	/// the Game Center branch checked first. It then picks the play and delete labels and makes the
	/// detail panel the only one visible.
	/// </summary>
	public void ShowGameInfo(GameCenterMultiplayerGameGUI a_GameToShow)
	{
		m_GameBeingShown = a_GameToShow;
		
		if(a_GameToShow.GameIsHotseat)
		{
			m_SingleGameViewTitle.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.HotseatGame");
		}
		else
		{
			m_SingleGameViewTitle.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.MultiplayerGame");
		}
		
		if(a_GameToShow.GameCenterMatch != null)
		{
			m_GameCreationDate.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.StartedOn") + " " + a_GameToShow.GameCenterMatch.creationDate.ToShortDateString();
			
			DateTime mostRecentActionDate = GetMostRecentActionTimeFromMatch(a_GameToShow.GameCenterMatch);
			
			// Dates before 1971 are treated as having no real action time, so the last-turn label
			// is left blank.
			if(mostRecentActionDate.Year < 1971)
			{
				m_LastActionDate.text = string.Empty;
			}
			else
			{
				TimeSpan timeSinceLastAction = DateTime.UtcNow - mostRecentActionDate;
				m_LastActionDate.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.LastTurn") + " " + GameCenterMultiplayerGameGUI.PrettyPrintTimeSpan(timeSinceLastAction);
			}
			
			UpdateSingleGameViewPlayerNames();
			
			string gameMessage = m_GameBeingShown.GameCenterMatch.message;
			if(!string.IsNullOrEmpty(gameMessage))
			{
				// The round is read from the match message: the text after the last "Round " up to
				// but not including the final character. For example, "Round 7." gives start index
				// 6 and length 8 - 1 - 6 = 1, which is "7".
				string roundNumberSubString = "Round ";
				int roundNumberIndex = gameMessage.LastIndexOf(roundNumberSubString);
				if(roundNumberIndex >= 0)
				{
					int roundNumberStartIndex = roundNumberIndex + roundNumberSubString.Length;
					string roundNumberString = gameMessage.Substring(roundNumberStartIndex, gameMessage.Length - 1 - roundNumberStartIndex);
					int roundNumber = -1;
					// A positive round total shows as "current/total", such as "7/20"; otherwise
					// only the current round is shown. Unparsable text falls back to round 1.
					int numRounds = GameLevelAsyncManager.GetNumRoundsForGame(m_GameBeingShown.GameCenterMatch.matchId);
					if(int.TryParse(roundNumberString, out roundNumber))
					{
						if(numRounds > 0)
						{
							m_RoundNumber.text = roundNumber + "/" + numRounds;
						}
						else
						{
							m_RoundNumber.text = roundNumber.ToString();
						}
					}
					else
					{
						Debug.Log("Failed to get round number from game message [" + gameMessage + "]. Defaulting to 1");
						roundNumber = 1;
						
						if(numRounds > 0)
						{
							m_RoundNumber.text = roundNumber + "/" + numRounds;
						}
						else
						{
							m_RoundNumber.text = roundNumber.ToString();
						}
					}
				}
			}
			else
			{
				// With no message, the round comes from the locally saved match data. If that
				// cannot be decoded or has no players, an ended match shows "-" and any other
				// match shows "1".
				Debug.Log("Game message is empty or null, trying to find it from cached data...");
				
				// Try and find out the round number from the game file.
				byte[] gameData = GameCenterAsyncGameManager.LoadMatchDataLocally(m_GameBeingShown.GameCenterMatch);
				int round = -1;
				if(gameData != null && gameData.Length > 0)
				{
					AsyncGameData gameDataObject = new AsyncGameData();
					gameDataObject.LoadFromBytes(gameData, true);
					if(gameDataObject.m_LoadedSuccessfully)
					{
						if(gameDataObject.m_Players != null && gameDataObject.m_Players.Length > 0)
						{
							// GameRound is counted from zero, while the label starts at 1.
							round = gameDataObject.GameRound + 1;
						}
					}
				}
				
				if(round < 0)
				{
					if(m_GameBeingShown.GameCenterMatch.status == GKTurnBasedMatchStatus.Ended)
					{
						m_RoundNumber.text = "-";
					}
					else
					{
						m_RoundNumber.text = "1";
					}
				}
				else
				{
					m_RoundNumber.text = round.ToString();
				}
			}
			
			// The ranked or friendly label is decided by the ranking manager from the match
			// itself, not from the new-game form.
			if(GameCenterAsyncRankingManager.MatchIsRanked(m_GameBeingShown.GameCenterMatch))
			{
				m_RankedOrFriendlyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-06-03.RankedGame");
			}
			else
			{
				m_RankedOrFriendlyLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-06-03.FriendlyGame");
			}
		}
		else if(a_GameToShow.JALVIBEXGameData != null)
		{
			m_GameCreationDate.text = "JALVIBEX Server Game";
			m_LastActionDate.text = string.Empty;
			
			UpdateSingleGameViewPlayerNames();
			
			if(a_GameToShow.AsyncGameData != null)
			{
				m_RoundNumber.text = (a_GameToShow.AsyncGameData.GameRound + 1).ToString();
			}
			else
			{
				m_RoundNumber.text = "1";
			}
		}
		
		// Ended Game Center matches and completed server games can only be viewed, so the play
		// button says so.
		if((m_GameBeingShown.GameCenterMatch != null && m_GameBeingShown.GameCenterMatch.status == GKTurnBasedMatchStatus.Ended)
			|| (m_GameBeingShown.JALVIBEXGameData != null && m_GameBeingShown.JALVIBEXGameData.m_GameStatus == GameData.Status.Complete))
		{
			m_PlayButtonLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.ViewGame");
		}
		else
		{
			m_PlayButtonLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.PlayGame");
		}
		
		
		// Hotseat games, ended matches, unranked Game Center matches and completed server games
		// are "removed"; only a ranked match still in progress is "abandoned".
		if(m_GameBeingShown.GameIsHotseat
			|| (m_GameBeingShown.GameCenterMatch != null && (m_GameBeingShown.GameCenterMatch.status == GKTurnBasedMatchStatus.Ended || !GameCenterAsyncRankingManager.MatchIsRanked(m_GameBeingShown.GameCenterMatch)))
				|| (m_GameBeingShown.JALVIBEXGameData != null && m_GameBeingShown.JALVIBEXGameData.m_GameStatus == GameData.Status.Complete))
		{
			m_DeleteButtonLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.RemoveGame");
		}
		else
		{
			m_DeleteButtonLabel.text = I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.AbandonGame");
		}
		
		m_GameListPanel.gameObject.SetActive(false);
		m_GameListDraggablePanel.gameObject.SetActive(false);
		m_NewGamePanel.gameObject.SetActive(false);
		m_SingleGameInfoPanel.gameObject.SetActive(true);
		m_JALVIBEXServerPlayerSelectPanel.gameObject.SetActive(false);
		m_DeletingGamePanel.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Also runs from NewGameCenterPlayerDataReceived, so names that were missing the first time
	/// are filled in once Game Center returns the player data requested below.
	/// </summary>
	private void UpdateSingleGameViewPlayerNames()
	{
		if(m_GameBeingShown != null)
		{
			if(m_GameBeingShown.GameCenterMatch != null)
			{
				GKTurnBasedMatch matchBeingShown = m_GameBeingShown.GameCenterMatch;
				
				// Find out which player has finished or lost!
				int currentPlayerIndex = -1;
				List<int> defeatedInPlayerIndices = new List<int>();
				// For a live match, the current participant (or participant 0 if there is none) is
				// highlighted, and anyone with an outcome other than None or First is marked as
				// defeated.
				if(matchBeingShown.status != GKTurnBasedMatchStatus.Ended)
				{
					GKTurnBasedParticipant currentPlayer = matchBeingShown.currentParticipant;
					if(currentPlayer == null)
					{
						currentPlayer = matchBeingShown.participants[0];
					}
					for(int i = 0; i < matchBeingShown.participants.Count; i++)
					{
						if(matchBeingShown.participants[i].matchOutcome != GKTurnBasedMatchOutcome.None
							&& matchBeingShown.participants[i].matchOutcome != GKTurnBasedMatchOutcome.First)
						{
							defeatedInPlayerIndices.Add(i);
						}
						
						if(currentPlayerIndex < 0 && matchBeingShown.participants[i].playerId == currentPlayer.playerId)
						{
							currentPlayerIndex = i;
						}
					}
				}
				// Match has ended - find the winning player.
				else
				{
					// For an ended match, the highlighted player is the first participant whose
					// outcome is First or Won; if there is none, nobody is highlighted.
					for(int i = 0; i < matchBeingShown.participants.Count; i++)
					{
						if(matchBeingShown.participants[i].matchOutcome == GKTurnBasedMatchOutcome.First
							|| matchBeingShown.participants[i].matchOutcome == GKTurnBasedMatchOutcome.Won)
						{
							currentPlayerIndex = i;
							break;
						}
					}
				}
				
				List<string> playerIDsToLoad = new List<string>();
				for(int i = 0; i < m_PlayerViews.Length; i++)
				{
					bool hasLost = defeatedInPlayerIndices.Contains(i);
					bool isCurrentPlayer = i == currentPlayerIndex;
					
					string playerName = string.Empty;
					if(matchBeingShown.participants.Count > i)
					{
						string playerID = matchBeingShown.participants[i].playerId;
						GameCenterPlayer gcPlayer = GameCenterAsyncGameManager.GetGameCenterPlayerFromID(playerID);
						if(gcPlayer == null)
						{
							playerName = playerID;
							// Unknown IDs are queued for loading, except in hotseat games, where
							// the IDs are local names rather than Game Center players.
							if(!m_GameBeingShown.GameIsHotseat && !string.IsNullOrEmpty(playerID))
							{
								playerIDsToLoad.Add(playerID);
							}
						}
						else
						{
							playerName = gcPlayer.alias;
						}
						
						if(string.IsNullOrEmpty(playerName))
						{
							playerName = I18nManager.GetTranslatedString("Player") + " " + (i + 1);
						}
						
						// Hotseat participant IDs carry a two-character suffix, which is removed
						// to get the display name; this overrides any name found above.
						if(m_GameBeingShown.GameIsHotseat)
						{
							playerName = playerID.Substring(0, playerID.Length - 2);
						}
						
						m_PlayerViews[i].Show(playerName, isCurrentPlayer, hasLost, true);
						
						if(isCurrentPlayer)
						{
							if(matchBeingShown.status != GKTurnBasedMatchStatus.Ended)
							{
								m_CurrentPlayersTurn.text = playerName + "'s " + I18nManager.GetTranslatedString("Turn");
							}
							else
							{
								m_CurrentPlayersTurn.text = playerName + " " + I18nManager.GetTranslatedString("ZZZZNewTag13-05-30.Won") + "!";
							}
						}
					}
					else
					{
						m_PlayerViews[i].Hide();
					}
				}
				
				// All missing players are requested in one call instead of one per view.
				if(playerIDsToLoad.Count > 0)
				{
					GameCenterBinding.loadPlayerData(playerIDsToLoad.ToArray(), false, true);
				}
			}
			else if(m_GameBeingShown.JALVIBEXGameData != null)
			{
				// Without decoded game data, player 0 is taken as the current player.
				int currentPlayerIndex = 0;
				if(m_GameBeingShown.AsyncGameData != null)
				{
					currentPlayerIndex = m_GameBeingShown.AsyncGameData.m_CurrentPlayerIndex;
				}
				
				for(int i = 0; i < m_PlayerViews.Length; i++)
				{
					bool hasLost = false;
					bool isCurrentPlayer = i == currentPlayerIndex;
					string playerName = I18nManager.GetTranslatedString("Player") + " " + (i + 1);
					if(m_GameBeingShown.JALVIBEXGameData.m_Players != null && m_GameBeingShown.JALVIBEXGameData.m_Players.Count > i)
					{
						if(m_GameBeingShown.AsyncGameData != null && m_GameBeingShown.AsyncGameData.m_Players.Length > i)
						{
							if(m_GameBeingShown.AsyncGameData.m_Players[i].m_DefeatedInRound >= 0)
							{
								hasLost = true;
							}
						}
						
						// The first character of the server user ID is dropped for display; this
						// replaces the default "Player N" name.
						playerName = m_GameBeingShown.JALVIBEXGameData.m_Players[i].m_UserID.Substring(1);
						
						m_PlayerViews[i].Show(playerName, isCurrentPlayer, hasLost, true);
						
						if(isCurrentPlayer && m_GameBeingShown.JALVIBEXGameData.m_GameStatus == GameData.Status.Active)
						{
							m_CurrentPlayersTurn.text = playerName + "'s " + I18nManager.GetTranslatedString("Turn");
						}
					}
					else
					{
						m_PlayerViews[i].Hide();
					}
				}
			}
		}
	}
	
	private void PlayGameSingleView()
	{
		m_GameBeingShown.LoadGamePressed();
	}
	
	private void DeleteGameSingleView()
	{
		m_GameBeingShown.DeleteGamePressed();
	}
	
	
	/// <summary>
	/// Shows the deleting panel, clears the success flag, and hides the cancel button; the button
	/// appears only if deletion is still on screen after ten seconds.
	/// </summary>
	private void ShowGameBeingDeleted()
	{
		m_GameListPanel.gameObject.SetActive(false);
		m_GameListDraggablePanel.gameObject.SetActive(false);
		m_NewGamePanel.gameObject.SetActive(false);
		m_SingleGameInfoPanel.gameObject.SetActive(false);
		m_JALVIBEXServerPlayerSelectPanel.gameObject.SetActive(false);
		m_DeletingGamePanel.gameObject.SetActive(true);
		m_HasDeletedGameOK = false;
		
		m_DeletingGameCancelButtonParent.SetActive(false);
		StartCoroutine(ShowDeleteCancelButtonDelayed(10.0f));
	}
	
	/// <summary>
	/// Polls each frame against real time, so a paused time scale does not hold it up, and stops
	/// early if the deleting panel is destroyed or hidden. The cancel button is shown only if the
	/// panel is still visible at the end.
	/// </summary>
	private IEnumerator ShowDeleteCancelButtonDelayed(float a_Delay)
	{
		float startTime = Time.realtimeSinceStartup;
		while(Time.realtimeSinceStartup < startTime + a_Delay)
		{
			if(m_DeletingGamePanel == null	|| m_DeletingGamePanel.gameObject == null || !m_DeletingGamePanel.gameObject.activeInHierarchy)
			{
				break;
			}
			
			yield return null;
		}
		
		if(m_DeletingGamePanel != null	&& m_DeletingGamePanel.gameObject != null && m_DeletingGamePanel.gameObject.activeInHierarchy)
		{
			m_DeletingGameCancelButtonParent.SetActive(true);
		}
	}
	
	private void CancelDeleting()
	{
		ShowExistingGameList();
	}
	
	/// <summary>
	/// On failure, the user is returned to the list only if the deleting screen is still showing.
	/// </summary>
	private void RemoveMatchFailed(string a_Error)
	{
		Debug.Log("Removing match failed with error [" + a_Error + "].");
		
		HideDeletingIfVisible();
	}
	
	/// <summary>
	/// Success only sets the flag; the screen changes when the next match list update reaches
	/// ReloadExistingGamesDelayed.
	/// </summary>
	private void RemoveMatchFinished()
	{
		Debug.Log("Removing match finished successfully.");
		
		m_HasDeletedGameOK = true;
	}
	
	private void HideDeletingIfVisible()
	{
		if(m_DeletingGamePanel.gameObject.activeInHierarchy)
		{
			ShowExistingGameList();
		}
	}
	
	/// <summary>
	/// True only when a deletion has succeeded and the deleting screen is still visible, so an
	/// unrelated list update does not replace another panel.
	/// </summary>
	private bool ShouldSwitchToGamesListPanel()
	{
		if(m_HasDeletedGameOK && m_DeletingGamePanel.gameObject.activeInHierarchy)
		{
			return true;
		}
		
		return false;
	}
}
