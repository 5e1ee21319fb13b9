/*
 * Debug panel that fires asynchronous server calls from one text field and, when set up for it,
 * logs each server response. Awake hides the panel, and Update lets Escape toggle it only in
 * builds where the cheats define is present. Each action method reads m_InputField.text as a
 * username, friend name or match identifier and returns without waiting; results arrive later
 * through the static server events that OnEnable subscribes to. DoLogin records the typed name in
 * m_MyUsername, which CreateGame later uses as the first player, so a login should come first.
 */
using System;
using System.Collections.Generic;

using JALVIBEXServerWrapper;

using UnityEngine;

public class TestServerGameManager : MonoBehaviour
{
    /// <summary>
    /// Shared input for every action below. Its text is read at the moment each action runs, so the
    /// same field can hold a username on one click and a match identifier on the next.
    /// </summary>
    public UIInput          m_InputField;
    public GameObject       m_PopupParent;
    public bool             m_ShowDebugs;

    /// <summary>
    /// Set only by DoLogin and read only by CreateGame. It stays empty until a login has been
    /// attempted, and in that case the created game's first player has an empty user ID.
    /// </summary>
    private string          m_MyUsername        = string.Empty;

    void Awake()
    {
        // The panel starts hidden; m_PopupParent must be assigned in the scene, or this throws on
        // load.
        m_PopupParent.SetActive( false );
    }

    void Update()
    {
        bool cheatsEnabled              = false;
        // The define is checked again every frame rather than cached, and the default of false is
        // overwritten at once by the lookup.
        cheatsEnabled                   = jalvibexBuildHelper.HasDefine( "CHEATS_ENABLED" );

        if ( cheatsEnabled && Input.GetKeyDown( KeyCode.Escape ) )
        {
            // Each Escape press flips visibility rather than setting it; besides Awake, ClosePopup
            // is the only other path that hides the panel.
            m_PopupParent.SetActive( !m_PopupParent.activeSelf );
        }
    }

    private void UpdateScreenName()
    {
        Debug.Log( "Updating screen name to [" + m_InputField.text + "]..." );
        // Keeps the current user's email, passes an empty string as the second argument, and sends
        // the typed text as the new screen name.
        JALVIBEXServerCommunication.UserUpdateAsync( JALVIBEXServerAsyncGameManager.CurrentUser.m_Email, string.Empty, m_InputField.text );
    }

    private void DoCreateAccount()
    {
        Debug.Log( "Trying to create an account with username [" + m_InputField.text + "]..." );
        // The typed text fills the first three arguments and a fixed string fills the fourth, so
        // one field is enough to create a test account.
        JALVIBEXServerCommunication.UserCreateAsync( m_InputField.text, m_InputField.text, m_InputField.text, "x" );
    }

    private void DoLogin()
    {
        Debug.Log( "Trying to login with username [" + m_InputField.text + "]..." );
        JALVIBEXServerCommunication.UserLoginAsync( m_InputField.text, "x", false, true, true, true, true, true, string.Empty );

        // The name is stored as soon as the call is issued, not on a successful OnUserLogin, so a
        // failed login still leaves it in place for CreateGame.
        m_MyUsername                    = m_InputField.text;
    }

    private void AddFriend()
    {
        Debug.Log( "Trying to add friend with username [" + m_InputField.text + "]..." );
        JALVIBEXServerCommunication.FriendAddAsync( m_InputField.text, true, "Be my friend please!" );
    }

    private void ListAllFriends()
    {
        Debug.Log( "Now listing all your friends..." );
        // Although the log says all friends, the typed text is passed as the first search
        // argument, so the result depends on what is in the field.
        JALVIBEXServerCommunication.FriendSearchAsync( m_InputField.text, string.Empty );
    }

    private void ListFriendRequests()
    {
        Debug.Log( "Now listing all your friend requests..." );
        JALVIBEXServerCommunication.FriendRequestsAsync( FriendRequestAction.ALL, string.Empty );
    }

    private void ApproveFriend()
    {
        Debug.Log( "Now approving your friend with username [" + m_InputField.text + "]..." );
        JALVIBEXServerCommunication.FriendApproveAsync( m_InputField.text, FriendApproveAction.Approve, true, "Approved you as my friend!" );
    }

    private void CreateGame()
    {
        Debug.Log( "Now creating a game with your friend [" + m_InputField.text + "]..." );

        // Create the game data
        GameData gameData               = new GameData();
        // Builds a create request with an empty game payload and spectators allowed. Two active,
        // non-alerted players are added in order: the logged-in name first and the typed friend
        // second.
        gameData.m_Action               = GameData.Action.Create;
        gameData.m_AllowSpectators      = true;
        gameData.m_GameData             = string.Empty;
        gameData.m_Players              = new List<GameData.GamePlayer>();

        GameData.GamePlayer gamePlayer1 = new GameData.GamePlayer();
        gamePlayer1.m_UserID            = m_MyUsername;
        gamePlayer1.m_Role              = GameData.GamePlayer.Role.Player;
        gamePlayer1.m_Alert             = false;
        gamePlayer1.m_Active            = true;

        GameData.GamePlayer gamePlayer2 = new GameData.GamePlayer();
        gamePlayer2.m_UserID            = m_InputField.text;
        gamePlayer2.m_Role              = GameData.GamePlayer.Role.Player;
        gamePlayer2.m_Alert             = false;
        gamePlayer2.m_Active            = true;

        gameData.m_Players.Add( gamePlayer1 );
        gameData.m_Players.Add( gamePlayer2 );

        // The call returns at once; the created game only shows up through OnGameSubmitted, and
        // only if m_ShowDebugs was set when the object was enabled.
        JALVIBEXServerCommunication.GameSubmitAsync( gameData );
    }

    private void UpdateGame()
    {
        Debug.Log( "Going to get game data for match [" + m_InputField.text + "]..." );
        // The typed text is taken as the match identifier, and an empty string goes as the second
        // argument.
        JALVIBEXServerCommunication.GameUpdateAsync( m_InputField.text, string.Empty );
    }

    private void ListGames()
    {
        Debug.Log( "Listing all your games..." );
        JALVIBEXServerCommunication.GameListAsync();
    }

    private void JoinMatchmakingGame()
    {
        Debug.Log( "Joining matchmaking game with 2 players and no filter..." );
        // Requests a two-player match with an empty filter; the log text above must be kept in
        // step by hand if these arguments change.
        JALVIBEXServerCommunication.GameMatchmakingAsync( string.Empty, 2, 60 );
    }

    private void GetMyProfile()
    {
        Debug.Log( "Getting my profile..." );
        JALVIBEXServerCommunication.UserGetProfileAsync();
    }

    void ClosePopup()
    {
        m_PopupParent.SetActive( false );
    }

    void OnEnable()
    {
        // m_ShowDebugs is read only here, so changing it while the object is enabled has no effect
        // until the next disable and enable.
        if ( m_ShowDebugs )
        {
            JALVIBEXServerManager.OnUserCreated          += OnUserCreated;
            JALVIBEXServerManager.OnUserLogin            += OnUserLogin;
            JALVIBEXServerManager.OnUserUpdated          += OnUserUpdated;
            JALVIBEXServerManager.OnFriendSearch         += OnFriendSearch;
            JALVIBEXServerManager.OnFriendAdded          += OnFriendAdded;
            JALVIBEXServerManager.OnFriendRequests       += OnFriendRequests;
            JALVIBEXServerManager.OnFriendApproved       += OnFriendApproved;
            JALVIBEXServerManager.OnFriendUpdated        += OnFriendUpdated;
            JALVIBEXServerManager.OnGameSubmitted        += OnGameSubmitted;
            JALVIBEXServerManager.OnGameUpdated          += OnGameUpdated;
            JALVIBEXServerManager.OnGameList             += OnGameList;
            JALVIBEXServerManager.OnLeaderboardSubmit    += OnLeaderboardSubmit;
            JALVIBEXServerManager.OnLeaderboardList      += OnLeaderboardList;
        }
    }

    void OnDisable()
    {
        // Removes all thirteen handlers whether or not OnEnable added them, so toggling
        // m_ShowDebugs between enable and disable still leaves nothing attached afterwards.
        JALVIBEXServerManager.OnUserCreated              -= OnUserCreated;
        JALVIBEXServerManager.OnUserLogin                -= OnUserLogin;
        JALVIBEXServerManager.OnUserUpdated              -= OnUserUpdated;
        JALVIBEXServerManager.OnFriendSearch             -= OnFriendSearch;
        JALVIBEXServerManager.OnFriendAdded              -= OnFriendAdded;
        JALVIBEXServerManager.OnFriendRequests           -= OnFriendRequests;
        JALVIBEXServerManager.OnFriendApproved           -= OnFriendApproved;
        JALVIBEXServerManager.OnFriendUpdated            -= OnFriendUpdated;
        JALVIBEXServerManager.OnGameSubmitted            -= OnGameSubmitted;
        JALVIBEXServerManager.OnGameUpdated              -= OnGameUpdated;
        JALVIBEXServerManager.OnGameList                 -= OnGameList;
        JALVIBEXServerManager.OnLeaderboardSubmit        -= OnLeaderboardSubmit;
        JALVIBEXServerManager.OnLeaderboardList          -= OnLeaderboardList;
    }

    /// <summary>
    /// Every handler below only logs and changes no state, so m_MyUsername is never corrected from
    /// a server reply.
    /// </summary>
    private void OnUserCreated( ServerStateObject a_SSO, UserDetails a_User )
    {
        Debug.Log( "OnUserCreated with SSO [" + a_SSO + "] and user = [" + a_User + "]." );
    }

    private void OnUserLogin( ServerStateObject a_SSO, UserDetails a_User )
    {
        Debug.Log( "OnUserLogin with SSO [" + a_SSO + "] and user = [" + a_User + "]." );
    }

    private void OnUserUpdated( ServerStateObject a_SSO, UserDetails a_User )
    {
        Debug.Log( "OnUserUpdated with SSO [" + a_SSO + "] and user = [" + a_User + "]." );
    }

    private void OnFriendSearch( ServerStateObject a_SSO, List<UserDetails> a_Friends )
    {
        // Collection handlers print NULL instead of a count when no list is passed, so a missing
        // result does not throw here.
        Debug.Log( "OnFriendSearch with SSO [" + a_SSO + "] found " + ( a_Friends != null ? "" + a_Friends.Count + "" : "NULL" ) + " friends!" );
    }

    private void OnFriendAdded( ServerStateObject a_SSO, string a_Username )
    {
        Debug.Log( "OnFriendAdded with SSO [" + a_SSO + "] for friend [" + a_Username + "]." );
    }

    private void OnFriendRequests( ServerStateObject a_SSO, List<JALVIBEXServerFriendRequest> a_FriendRequests, FriendRequestAction a_Action )
    {
        Debug.Log( "OnFriendRequests with SSO [" + a_SSO + "] found " + ( a_FriendRequests != null ? "" + a_FriendRequests.Count + "" : "NULL" ) + " friend requests for action " + a_Action + "]!" );
    }

    private void OnFriendApproved( ServerStateObject a_SSO, string a_Username )
    {
        Debug.Log( "OnFriendApproved with SSO [" + a_SSO + "] for friend [" + a_Username + "]." );
    }

    private void OnFriendUpdated( ServerStateObject a_SSO, string a_Username )
    {
        Debug.Log( "OnFriendUpdated with SSO [" + a_SSO + "] for friend [" + a_Username + "]." );
    }

    private void OnGameSubmitted( ServerStateObject a_SSO, GameData a_GameData )
    {
        Debug.Log( "OnGameSubmitted with SSO [" + a_SSO + "] for game [" + a_GameData + "]." );
    }

    private void OnGameUpdated( ServerStateObject a_SSO, GameData a_GameData )
    {
        Debug.Log( "OnGameUpdated with SSO [" + a_SSO + "] for game [" + a_GameData + "]." );
    }

    private void OnGameList( ServerStateObject a_SSO, List<GameData> a_GameList )
    {
        Debug.Log( "OnGameList with SSO [" + a_SSO + "] found " + ( a_GameList != null ? "" + a_GameList.Count + "" : "NULL" ) + " games!" );
    }

    private void OnLeaderboardSubmit( ServerStateObject a_SSO, LeaderboardSubmit[] a_Submissions )
    {
        Debug.Log( "OnLeaderboardSubmit with SSO [" + a_SSO + "] submitted " + ( a_Submissions != null ? "" + a_Submissions.Length + "" : "NULL" ) + " scores!" );
    }

    private void OnLeaderboardList( ServerStateObject a_SSO, LeaderboardEntry[] a_Entries, LeaderboardRetrievalRequest a_Request )
    {
        Debug.Log( "OnLeaderboardList with SSO [" + a_SSO + "] retrieved " + ( a_Entries != null ? "" + a_Entries.Length + "" : "NULL" ) + " scores! Request = [" + a_Request + "]." );
    }
}
