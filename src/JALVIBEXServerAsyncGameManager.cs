/*
 * Holds the signed-in player's session for server-hosted turn-based games and reacts to the server
 * callbacks that JALVIBEXServerManager raises. Logging in or creating an account first stores or clears
 * the credentials, then sends the request through JALVIBEXServerCommunication. A successful login sets
 * the current user and asks for friend requests and the game list. Each game list prunes and
 * merges the cached games and then requests an update for each game. Each update that changes a
 * game's data can raise NewJALVIBEXGameTurnReceived, which may show a popup offering to open that game.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class JALVIBEXServerAsyncGameManager : MonoBehaviour
{
    /// <summary>
    /// The static accessors read through this field and fall back to empty lists or null when it is
    /// null.
    /// </summary>
    private static JALVIBEXServerAsyncGameManager m_Instance = null;

    private const string SAVED_USERNAME_PLAYER_PREFS_KEY = "PprefsSavedUsername";
    private const string SAVED_PASSWORD_PLAYER_PREFS_KEY = "PprefsSavedPassword";
    private const string SAVED_EMAIL_PLAYER_PREFS_KEY = "PprefsSavedEmail";
    private const string AUTO_LOGIN_PLAYER_PREFS_KEY = "PprefsAutoLogin";
    /// <summary>
    /// This is a key prefix: the user ID is appended, so with user ID 42 the entry's key is this
    /// prefix followed by 42, and each user gets a separate entry.
    /// </summary>
    private const string LOCALLY_CACHED_USER_DETAILS_PLAYER_PREFS_KEY = "PPrefsLocallyCachedJALVIBEXUser";

    public static event Action NewJALVIBEXUserDetailsDataReceived;
    public static event Action OnUserLoggedOut;
    public static event Action NewGameDataReceived;
    public static event Action<GameData> NewJALVIBEXGameTurnReceived;

    /// <summary>
    /// Holds the game between showing the your-turn popup and the player's answer; both the Yes and
    /// No handlers reset it to null.
    /// </summary>
    GameData m_GameWithTurnJustReceived = null;

    /// <summary>
    /// Cache of player details, merged by user ID in JALVIBEXServerUserDetailsReceived.
    /// </summary>
    List<UserDetails> m_AllJALVIBEXServerPlayers = new List<UserDetails>();
    List<GameData> m_AllJALVIBEXServerGames = new List<GameData>();
    List<JALVIBEXServerFriendRequest> m_FriendRequests = new List<JALVIBEXServerFriendRequest>();
    UserDetails m_CurrentUserDetails = null;

    /// <summary>
    /// Static, so it is not tied to one instance; it stays false until 5 seconds after the first
    /// game update, which keeps early updates from raising turn events, and logout sets it back to
    /// false.
    /// </summary>
    static bool m_FirstGameDataReceived = false;

    /// <summary>
    /// Counts logouts, so a delayed flag setter started in an earlier session does nothing.
    /// </summary>
    static int m_LogoutCount = 0;

	/// <summary>
	/// Without an instance this returns a new empty list each time, so callers can iterate without
	/// a null check, but anything they add to it is discarded.
	/// </summary>
	public static List<GameData> AllJALVIBEXServerGames
	{
	    get
	    {
	        if(m_Instance != null)
	        {
	            return m_Instance.m_AllJALVIBEXServerGames;
	        }
            
            return new List<GameData>();
	    }
	}

    public static List<JALVIBEXServerFriendRequest> FriendRequests
    {
        get
        {
            if (m_Instance != null)
            {
                return m_Instance.m_FriendRequests;
            }

            return new List<JALVIBEXServerFriendRequest>();
        }
    }

	public static UserDetails CurrentUser
	{
		get
		{
			if(m_Instance != null)
			{
				return m_Instance.m_CurrentUserDetails;
			}

			return null;
		}
	}

	/// <summary>
	/// Being logged in means only that a current user object is held; the create and login
	/// callbacks set it and logout clears it.
	/// </summary>
	public static bool IsUserLoggedIn
	{
		get {

	    	return CurrentUser != null;
		}
	}

    /// <summary>
    /// The saved credentials default to empty strings, and Start treats an empty username or
    /// password as no saved login.
    /// </summary>
    public static string SavedUsername
    {
        get
        {
            return SecurePlayerPrefs.GetString(SAVED_USERNAME_PLAYER_PREFS_KEY, string.Empty);
        }
        set
        {
            SecurePlayerPrefs.SetString(SAVED_USERNAME_PLAYER_PREFS_KEY, value);
        }
    }

    public static string SavedPassword
    {
        get
        {
            return SecurePlayerPrefs.GetString(SAVED_PASSWORD_PLAYER_PREFS_KEY, string.Empty);
        }
        set
        {
            SecurePlayerPrefs.SetString(SAVED_PASSWORD_PLAYER_PREFS_KEY, value);
        }
    }

    public static string SavedEmail
    {
        get
        {
            return SecurePlayerPrefs.GetString(SAVED_EMAIL_PLAYER_PREFS_KEY, string.Empty);
        }
        set
        {
            SecurePlayerPrefs.SetString(SAVED_EMAIL_PLAYER_PREFS_KEY, value);
        }
    }

    /// <summary>
    /// Stored as 1 or 0; any other stored value reads as false.
    /// </summary>
    public static bool DoAutoLogin
    {
        get
        {
            return SecurePlayerPrefs.GetInt(AUTO_LOGIN_PLAYER_PREFS_KEY, 0) == 1;
        }
        set
        {
            SecurePlayerPrefs.SetInt(AUTO_LOGIN_PLAYER_PREFS_KEY, value ? 1 : 0);
        }
    }

    /// <summary>
    /// This and the three helpers below check for subscribers first, because invoking an event with
    /// no subscribers would throw.
    /// </summary>
    static void NewJALVIBEXUserDetailsDataReceivedEvent()
    {
        if(NewJALVIBEXUserDetailsDataReceived != null)
        {
            NewJALVIBEXUserDetailsDataReceived();
        }
    }

    static void OnUserLoggedOutEvent()
    {
        if(OnUserLoggedOut != null)
        {
            OnUserLoggedOut();
        }
    }

    static void NewGameDataReceivedEvent()
    {
        if (NewGameDataReceived != null)
        {
            NewGameDataReceived();
        }
    }

    static void NewJALVIBEXGameTurnReceivedEvent(GameData a_GameData)
    {
        if (NewJALVIBEXGameTurnReceived != null)
        {
            NewJALVIBEXGameTurnReceived(a_GameData);
        }
    }

	void Awake()
	{
	    DestroyImmediate(gameObject);
	}

    bool m_ShouldOpenLoginWindowAfterLanguagePopup = false;

	/// <summary>
	/// Waits one frame and then picks one path. Saved credentials log in directly; otherwise the
	/// login window opens either after the first-run language popup closes or straight away. The
	/// polling coroutine starts on every path.
	/// </summary>
	IEnumerator Start()
	{
        yield return null;

	    if (!string.IsNullOrEmpty(SavedUsername) && !string.IsNullOrEmpty(SavedPassword))
	    {
	        Debug.Log("You have a saved username and password - logging in to JALVIBEX Server automatically...");

            // Whenever both saved values are present they are sent as they are, and the saved
            // details stay unchanged.
            JALVIBEXServerCommunication.UserLoginAsync(SavedUsername, SavedPassword, false, true, true, true, true, true);
	    }
	    else if(LanguageSelectionPopupFirstRun.ShouldShowLanguagePopup())
	    {
            Debug.Log("You need to login - will show it straight after the language popup...");

	        // LanguagePopupDismissed removes this subscription itself, so it runs only once.
	        LanguageSelectionPopupFirstRun.OnLanguagePopupDismissed += LanguagePopupDismissed;
	        m_ShouldOpenLoginWindowAfterLanguagePopup = true;
	    }
        else
	    {
	        Debug.Log("You do not have a saved username and password - going to show popup to create an account!");
	        JALVIBEXServerAccountCreation.ShowLoginRoot();
	    }

		StartCoroutine(AutoGameUpdater());
	}

	/// <summary>
	/// Waits 10 seconds on the main menu and async game scenes and 60 seconds elsewhere, choosing
	/// the wait from the scene loaded when each pass begins. It does not loop: each pass starts a
	/// new copy of itself, so polling goes on as long as this component runs coroutines.
	/// </summary>
	IEnumerator AutoGameUpdater()
	{
		if(JALVIBEXApplication.loadedLevelName == "scMainMenu" ||
            JALVIBEXApplication.loadedLevelName == "scAsync2Player" ||
		   JALVIBEXApplication.loadedLevelName == "scAsync3Player" ||
		   JALVIBEXApplication.loadedLevelName == "scAsync4Player")
		{
			yield return new WaitForSeconds(10.0f);
		}
		else
		{
			yield return new WaitForSeconds(60.0f);
		}

		// While no user is set, the request is skipped but the polling chain continues.
		if(m_CurrentUserDetails != null)
		{
			JALVIBEXServerCommunication.GameListAsync();
		}

		StartCoroutine(AutoGameUpdater());
	}

    void LanguagePopupDismissed()
    {
        // Unsubscribes first, so a later dismissal cannot open the window again.
        LanguageSelectionPopupFirstRun.OnLanguagePopupDismissed -= LanguagePopupDismissed;

        if (m_ShouldOpenLoginWindowAfterLanguagePopup)
        {
            Debug.Log("Now showing login window after language popup was dismissed...");

            m_ShouldOpenLoginWindowAfterLanguagePopup = false;
            JALVIBEXServerAccountCreation.ShowLoginRoot();
        }
    }

    /// <summary>
    /// Saves or wipes the credentials before sending the request, so the stored state follows the
    /// player's choice even if the login then fails. When not saving, the clear also resets
    /// auto-login, and the next statement then overwrites that with a_DoAutoLogin.
    /// </summary>
    public static void DoLoginUser(string a_Username, string a_Password, bool a_DoSave, bool a_DoAutoLogin)
    {
        if (a_DoSave)
        {
            SavedUsername = a_Username;
            SavedPassword = a_Password;
        }
        else
        {
            DoClearSavedLoginDetails();
        }
        DoAutoLogin = a_DoAutoLogin;

        JALVIBEXServerCommunication.UserLoginAsync(a_Username, a_Password, false, true, true, true, true, true);
    }

    /// <summary>
    /// Follows the same saving rules as DoLoginUser but also stores the email; OnUserCreated sets
    /// the current user later.
    /// </summary>
    public static void DoCreateUser(string a_Username, string a_ScreenName, string a_Email, string a_Password, bool a_DoSave, bool a_DoAutoLogin)
    {
        if (a_DoSave)
        {
            SavedUsername = a_Username;
            SavedEmail = a_Email;
            SavedPassword = a_Password;
        }
        else
        {
            DoClearSavedLoginDetails();
        }
        DoAutoLogin = a_DoAutoLogin;

        JALVIBEXServerCommunication.UserCreateAsync(a_Username, a_Email, a_ScreenName, a_Password);
    }

    /// <summary>
    /// Empty values make Start treat the next launch as having no saved login.
    /// </summary>
    public static void DoClearSavedLoginDetails()
    {
        SavedUsername = string.Empty;
        SavedEmail = string.Empty;
        SavedPassword = string.Empty;
        DoAutoLogin = false;
    }

    /// <summary>
    /// Clears the cached user, games and friend requests, and raises both data events so listeners
    /// redraw with empty state. It resets the first-data flag so the next session's startup updates
    /// do not prompt turns. The logout call and the logged-out event run even when there is no
    /// instance.
    /// </summary>
    public static void DoLogoutUser()
    {
        if (m_Instance != null)
        {
            m_Instance.m_CurrentUserDetails = null;
            m_Instance.m_AllJALVIBEXServerGames.Clear();
            m_Instance.m_FriendRequests.Clear();
            NewJALVIBEXUserDetailsDataReceivedEvent();
            NewGameDataReceivedEvent();
        }

        m_FirstGameDataReceived = false;
        m_LogoutCount++;
        JALVIBEXServerCommunication.Logout();
        OnUserLoggedOutEvent();
    }

    /// <summary>
    /// Refreshes the game list whenever the app resumes, whether or not a user is set.
    /// </summary>
    void OnApplicationPause(bool a_Paused)
    {
        if(a_Paused == false)
        {
            JALVIBEXServerCommunication.GameListAsync();
        }
    }

    void OnLevelWasLoaded(int a_LevelID)
    {
        if (JALVIBEXApplication.loadedLevelName == "scMainMenu")
        {
            JALVIBEXServerCommunication.GameListAsync();
        }
    }

    /// <summary>
    /// Also subscribes to this class's own turn event, so the turn detection in OnGameUpdated feeds
    /// the popup logic in OnNewJALVIBEXGameTurnReceived.
    /// </summary>
    void OnEnable()
    {
        JALVIBEXServerManager.OnUserCreated += OnUserCreated;
        JALVIBEXServerManager.OnUserLogin += OnUserLogin;
        JALVIBEXServerManager.OnGameSubmitted += OnGameSubmitted;
		JALVIBEXServerManager.OnGameList += OnGameList;
		JALVIBEXServerManager.OnGameUpdated += OnGameUpdated;
        JALVIBEXServerManager.OnFriendRequests += OnFriendRequests;
        NewJALVIBEXGameTurnReceived += OnNewJALVIBEXGameTurnReceived;
    }

    void OnDisable()
    {
        JALVIBEXServerManager.OnUserCreated -= OnUserCreated;
        JALVIBEXServerManager.OnUserLogin -= OnUserLogin;
        JALVIBEXServerManager.OnGameSubmitted -= OnGameSubmitted;
		JALVIBEXServerManager.OnGameList -= OnGameList;
		JALVIBEXServerManager.OnGameUpdated -= OnGameUpdated;
		JALVIBEXServerManager.OnFriendRequests -= OnFriendRequests;
		NewJALVIBEXGameTurnReceived -= OnNewJALVIBEXGameTurnReceived;
    }

    /// <summary>
    /// Shows the your-turn popup only when two things hold: the decoded current player is this
    /// user, and the game is not already open in an async play scene. If the game is selected but
    /// the player is in another scene, the popup still shows.
    /// </summary>
    void OnNewJALVIBEXGameTurnReceived(GameData a_GameData)
    {
        bool doesCurrentOpenGameCorrespondToGameInMessage = false;

        if ((GameLevelAsyncManager.m_CurrentJALVIBEXGame != null) && (GameLevelAsyncManager.m_CurrentJALVIBEXGame.m_GameID == a_GameData.m_GameID))
        {
            if ((JALVIBEXApplication.loadedLevelName == "scAsync2Player") ||
                (JALVIBEXApplication.loadedLevelName == "scAsync3Player") ||
                (JALVIBEXApplication.loadedLevelName == "scAsync4Player"))
            {
                doesCurrentOpenGameCorrespondToGameInMessage = true;
                Debug.Log("It is your turn in a JALVIBEX Server game you alrady have open.");
            }
            else
            {
                Debug.Log("It is your turn in a JALVIBEX Server game you have open, but are looking at the towers! Going to show the popup.");
            }
        }

        bool is_game_my_turn = false;

        // A null value or the text "null" in any letter case counts as no game data, and then the
        // turn is never treated as this user's.
        if ((a_GameData.m_GameData != null) && (a_GameData.m_GameData.ToLower() != "null"))
        {
            // The data is Base64 text; a malformed string makes Convert.FromBase64String throw.
            byte[] b = Convert.FromBase64String(a_GameData.m_GameData);

            AsyncGameData d = new AsyncGameData();

            d.LoadFromBytes(b, false);

            if (d.m_LoadedSuccessfully)
            {
                // Checks the index against the player list: with 2 players and a current index of
                // 2, the turn is not claimed.
                if((a_GameData.m_Players != null) && (a_GameData.m_Players.Count > d.m_CurrentPlayerIndex))
                {
                    if(a_GameData.m_Players[d.m_CurrentPlayerIndex].m_UserID == m_CurrentUserDetails.m_UserID) 
                    { 
                        is_game_my_turn = true; 
                    }
                }
            }
            else
            {
                Debug.Log("Error loading game data from JALVIBEX server game [" + a_GameData + "].");
            }
        }

        if ((doesCurrentOpenGameCorrespondToGameInMessage == false) && (is_game_my_turn == true))
        {
            Debug.Log("New turn data received for game [" + a_GameData.m_GameID + "]. Showing popup now!");

            // Stored so the Yes handler knows which game to open.
            m_GameWithTurnJustReceived = a_GameData;

            // Both button handlers hide the popup and clear the stored game.
            PopupMessageManager.YesButtonPressed -= OnYesButtonPressed;
            PopupMessageManager.NoButtonPressed -= OnNoButtonPressed;
            PopupMessageManager.YesButtonPressed += OnYesButtonPressed;
            PopupMessageManager.NoButtonPressed += OnNoButtonPressed;

            string message = I18nManager.GetTranslatedString("Popup.MultiplayerYourTurn");

            PopupMessageManager.ShowPopup(message, false, true, true, true);

            GameCenterAsyncGameManager.YourTurnMPPopupShownEvent();
        }
        else
        {
            Debug.Log("Not showing new turn data just received for game id [" + a_GameData + "]. Is in game = [" + doesCurrentOpenGameCorrespondToGameInMessage + "], iscurrentplayersturn = [" + is_game_my_turn + "].");
        }
    }

    /// <summary>
    /// Makes the stored game the current server game, clears the current GC match, decodes and
    /// loads its state, then loads into the async game. If the game is missing or has empty data,
    /// an error is logged and nothing is loaded.
    /// </summary>
    void OnYesButtonPressed()
    {
        PopupMessageManager.YesButtonPressed -= OnYesButtonPressed;
        PopupMessageManager.NoButtonPressed -= OnNoButtonPressed;
        PopupMessageManager.HidePopup();

        if(m_GameWithTurnJustReceived == null)
        {
            Debug.LogError("Game with turn just received is null!!!");
            return;
        }
        else if((string.IsNullOrEmpty(m_GameWithTurnJustReceived.m_GameData)) ||
                (m_GameWithTurnJustReceived.m_GameData.ToLower() == "null"))
        {
            Debug.LogError("Game with turn just received has no game data!!!");
            m_GameWithTurnJustReceived = null;
            return;
        }

        GameLevelAsyncManager.m_CurrentJALVIBEXGame = m_GameWithTurnJustReceived;
        GameLevelAsyncManager.m_CurrentGCMatch = null;

        byte[] b = Convert.FromBase64String(m_GameWithTurnJustReceived.m_GameData);

        Debug.Log("JALVIBEX Sever game data loaded! Bytes = [" + b + "]. Length = [" + (b == null ? "NULL" : b.Length.ToString()) + "].");

        // If decoding yields no bytes, the async data is set to null instead of being loaded.
        if ((b != null) && (b.Length > 0))
        {
            Debug.Log("Just loaded JALVIBEX game data! Data is [" + b + "], length of [" + b.Length + "]. Loading up Async Player scene! Num players = " + GameLevelAsyncManager.m_CurrentJALVIBEXGame.m_Players.Count);

            GameLevelAsyncManager.m_AsyncGameData = new AsyncGameData();

            GameLevelAsyncManager.m_AsyncGameData.LoadFromBytes(b, true);

            Debug.Log("Data has been populated from bytes!");
        }
        else
        {
            Debug.Log("No bytes exist for this game - probably new game! Resetting the async game data to null...");
            GameLevelAsyncManager.m_AsyncGameData = null;
        }

        Debug.Log("Now going to load into async game - 1");
        GameLevelAsyncManager.LoadIntoAsyncGame(false);

        Debug.Log("Finished loading into async game");

        // Cleared only after the load call has returned.
        m_GameWithTurnJustReceived = null;
    }

    void OnNoButtonPressed()
    {
        PopupMessageManager.YesButtonPressed -= OnYesButtonPressed;
        PopupMessageManager.NoButtonPressed -= OnNoButtonPressed;
        PopupMessageManager.HidePopup();
        m_GameWithTurnJustReceived = null;
    }

    /// <summary>
    /// Only records the user; unlike OnUserLogin, it requests no games or friend requests.
    /// </summary>
    void OnUserCreated(ServerStateObject a_SSO, UserDetails a_User)
    {
        Debug.Log("You have just created the account [" + a_User.m_UserID + "]! Should now initialise your leaderboard scores...");

        m_CurrentUserDetails = a_User;
    }

    /// <summary>
    /// Asks for all friend requests and the game list, then records the user; the replies come back
    /// through OnFriendRequests and OnGameList.
    /// </summary>
    void OnUserLogin(ServerStateObject a_SSO, UserDetails a_User)
    {
        Debug.Log("You have just logged in to the account [" + a_User.m_UserID + "]! Now going to load up your friends and games... If Alex wasn't so lazy this one server call could have done all that for us!");

		JALVIBEXServerCommunication.FriendRequestsAsync(FriendRequestAction.ALL, String.Empty);
        JALVIBEXServerCommunication.GameListAsync();

        m_CurrentUserDetails = a_User;
    }

    /// <summary>
    /// Syncs the cache with the server list by game ID, then requests an update for every cached
    /// game; the replies arrive in OnGameUpdated. For example, a cache of {A, B} and a server list
    /// of {B, C} drops A, updates B's status and adds C, which gives {B, C} and two update
    /// requests.
    /// </summary>
    void OnGameList(ServerStateObject a_SSO, List<GameData> a_GameList)
    {
        Debug.Log("JALVIBEX Server Games are loaded! Games = [" + a_GameList + "]. Count = [" + (a_GameList == null ? "NULL" : a_GameList.Count.ToString()) + "].");

        #region Removing old (completed) games form the local cache

        // Walks backwards so that RemoveAt does not shift the entries still to be checked.
        for (int i = m_AllJALVIBEXServerGames.Count - 1; i >= 0; i--)
        {
            bool stillExists = false;
            GameData gd = m_AllJALVIBEXServerGames[i];
            foreach(GameData game in a_GameList)
            {
                if (game.m_GameID == gd.m_GameID)
                {
                    stillExists = true;
                    break;
                }
            }

            if (!stillExists)
            {
                m_AllJALVIBEXServerGames.RemoveAt(i);
            }
        }

        #endregion

        foreach (GameData game in a_GameList)
        {
            bool doesntExistInLocalDict = true;
            foreach(GameData localGame in m_AllJALVIBEXServerGames)
            {
                if (game.m_GameID == localGame.m_GameID)
                {
                    // Only the status is copied here; the data, version and players come from the
                    // per-game update.
                    localGame.m_GameStatus = game.m_GameStatus;
                    doesntExistInLocalDict = false;
                    break;
                }
            }
            if (doesntExistInLocalDict)
            {
                // New games are stored as the received objects themselves.
                m_AllJALVIBEXServerGames.Add(game);
            }
        }

        foreach (GameData game in m_AllJALVIBEXServerGames)
        {
            JALVIBEXServerCommunication.GameUpdateAsync(game.m_GameID);
        }

        NewGameDataReceivedEvent();
    }

    /// <summary>
    /// Copies version, data and players into the cached game with the same ID and ignores replies
    /// for games not in the cache. A turn event fires only when the data string has changed and the
    /// first-data flag is already true.
    /// </summary>
    void OnGameUpdated(ServerStateObject a_SSO, GameData a_GameData)
    {
        Debug.Log("Just got updated game for [" + a_GameData + "]. Storing it now.");

        foreach (GameData game in m_AllJALVIBEXServerGames)
        {
            if(game.m_GameID == a_GameData.m_GameID)
            {
                bool hasGameDataChanged = false;
                if(game.m_GameData != a_GameData.m_GameData)
                {
                    hasGameDataChanged = true;
                }
                game.m_Version = a_GameData.m_Version;
                game.m_GameData = a_GameData.m_GameData;
                game.m_Players = a_GameData.m_Players;

                if (hasGameDataChanged && m_FirstGameDataReceived)
                {
                    NewJALVIBEXGameTurnReceivedEvent(game);
                }

                break;
            }
        }

        NewGameDataReceivedEvent();

        //Setting this after 5 seconds to avoid showing some popups at weird times when the game first loads.
        StartCoroutine(SetGameDataReceivedToTrueDelayed());
    }

    /// <summary>
    /// Every update starts one of these, so the earliest one sets the flag 5 seconds after the
    /// first update.
    /// </summary>
    IEnumerator SetGameDataReceivedToTrueDelayed()
    {
        int logoutCount = m_LogoutCount;

        yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(5.0f));

        if (logoutCount == m_LogoutCount)
        {
            m_FirstGameDataReceived = true;
        }
    }

    void OnGameSubmitted(ServerStateObject a_SSO, GameData a_GameData)
    {
        Debug.Log("You just submitted the game [" + a_GameData + "] to the server!");
    }

    /// <summary>
    /// Merges by user ID: known requests take the new status and others are appended. Requests are
    /// never removed here, only by logout.
    /// </summary>
    void OnFriendRequests(ServerStateObject a_SSO, List<JALVIBEXServerFriendRequest> a_FriendRequests, FriendRequestAction a_Action)
    {
        foreach(JALVIBEXServerFriendRequest  fr in a_FriendRequests)
        {
            bool exists = false;
            foreach(JALVIBEXServerFriendRequest  localFR in m_FriendRequests)
            {
                if(localFR.m_UserID == fr.m_UserID)
                {
                    exists = true;
                    localFR.m_Status = fr.m_Status;
                    break;
                }
            }

            if(!exists)
            {
                m_FriendRequests.Add(fr);
            }
        }
    }

    /// <summary>
    /// Wraps a single user so both overloads share the same merge and local save.
    /// </summary>
    void JALVIBEXServerUserDetailsReceived(UserDetails a_User)
    {
        List<UserDetails> uds = new List<UserDetails>();
        uds.Add(a_User);

        JALVIBEXServerUserDetailsReceived(uds);
    }

    /// <summary>
    /// Merges by user ID, updating the screen name, email and device ID of known players and
    /// appending new ones. It then writes every received user to the local cache and raises the
    /// user-details event.
    /// </summary>
    void JALVIBEXServerUserDetailsReceived(List<UserDetails> a_Users)
    {
        Debug.Log("JALVIBEX Server user details loaded! Users = [" + a_Users + "]. Count = [" + (a_Users == null ? "NULL" : a_Users.Count.ToString()) + "].");

        for (int i = 0; i < a_Users.Count; i++)
        {
            bool exists = false;
            for (int j = 0; j < m_AllJALVIBEXServerPlayers.Count; j++)
            {
                if (m_AllJALVIBEXServerPlayers[j].m_UserID == a_Users[i].m_UserID)
                {
                    exists = true;
                    m_AllJALVIBEXServerPlayers[j].m_ScreenName = a_Users[i].m_ScreenName;
                    m_AllJALVIBEXServerPlayers[j].m_Email = a_Users[i].m_Email;
                    m_AllJALVIBEXServerPlayers[j].m_DeviceID = a_Users[i].m_DeviceID;
                    break;
                }
            }
            if (!exists)
            {
                m_AllJALVIBEXServerPlayers.Add(a_Users[i]);
            }
        }

        for (int i = 0; i < a_Users.Count; i++)
        {
            SaveJALVIBEXUserDetailsLocally(a_Users[i]);
        }

        NewJALVIBEXUserDetailsDataReceivedEvent();
    }

    /// <summary>
    /// Stores the user's cache string under the prefix plus the user ID. Users with no ID are
    /// skipped, and any exception is logged instead of thrown.
    /// </summary>
    public static void SaveJALVIBEXUserDetailsLocally(UserDetails a_UserDetails)
    {
        try
        {
            if (a_UserDetails != null && !string.IsNullOrEmpty(a_UserDetails.m_UserID))
            {
                string s = a_UserDetails.SaveToCacheString();
                Debug.Log("Saving jalvibex user [" + a_UserDetails.m_UserID + "] locally with string [" + s + "].");

                SecurePlayerPrefs.SetString(LOCALLY_CACHED_USER_DETAILS_PLAYER_PREFS_KEY + a_UserDetails.m_UserID, s);
            }
            else
            {
                Debug.Log("Cant save null jalvibex user locally!");
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("Exception caught Saving JALVIBEX user - [" + e + "].");
        }
    }

    /// <summary>
    /// Returns null if there is no entry, the stored string is empty, or reading or parsing throws;
    /// otherwise it rebuilds the user from the string that SaveJALVIBEXUserDetailsLocally wrote.
    /// </summary>
    public static UserDetails LoadJALVIBEXUserDetailsByIDLocally(string a_UserID)
    {
        try
        {
            if (SecurePlayerPrefs.HasKey(LOCALLY_CACHED_USER_DETAILS_PLAYER_PREFS_KEY + a_UserID))
            {
                string s = SecurePlayerPrefs.GetString(LOCALLY_CACHED_USER_DETAILS_PLAYER_PREFS_KEY + a_UserID, string.Empty);
                Debug.Log("Loading jalvibex user details from string [" + s + "]...");

                if (!string.IsNullOrEmpty(s))
                {
                    return new UserDetails(s);
                }
                return null;
            }

            Debug.Log("No locally stored JALVIBEX User details data for " + a_UserID + "]...");
            return null;
        }
        catch (Exception e)
        {
            Debug.LogWarning("Exception caught Loading JALVIBEX user - [" + e + "].");
            return null;
        }
    }
}
