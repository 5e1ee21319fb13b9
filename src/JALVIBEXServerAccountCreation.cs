/*
 * Runs a popup that survives scene loads and shows the account panels: login, register, logged-in
 * summary, friend list, add friend, and a loading panel. Button handlers trim and check the input,
 * set a flag for the request in flight, send it, and switch to the loading panel. The server
 * events registered in Awake clear that flag and choose the next panel, and an error returns the
 * user to the panel they came from. Each _Show method activates exactly one root and then the
 * shared parent, and static wrappers let other scripts reach the single instance. Usernames are
 * the email with a one-character prefix, which is removed again for display.
 */
using UnityEngine;
using System.Collections.Generic;

public class JALVIBEXServerAccountCreation : MonoBehaviour {

	/// <summary>
	/// Set in Awake; every static Show wrapper does nothing while this is null.
	/// </summary>
	public static JALVIBEXServerAccountCreation m_Instance;

	/// <summary>
	/// Parent of all panels; turning it off hides the whole popup whichever root is active.
	/// </summary>
	public GameObject m_SuperParent;

	public GameObject m_LoginRoot;
	public GameObject m_RegisterRoot;
	public GameObject m_LoggedInRoot;
	public GameObject m_LoadingRoot;
	public GameObject m_ViewFriendsRoot;
	public GameObject m_AddFriendRoot;

	public UIInput m_LoginEmailField;
	public UIInput m_LoginPasswordField;
	public UICheckbox m_LoginSavePassword;
	public UICheckbox m_LoginAutoLogin;

	public UIInput m_RegisterEmailField;
	public UIInput m_RegisterScreenNameField;
	public UIInput m_RegisterPasswordField;
	public UIInput m_RegisterPasswordConfirmField;
	public UICheckbox m_RegisterSavePassword;
	public UICheckbox m_RegisterAutoLogin;

	public UILabel m_ScreenNameLabel;
	public UILabel m_EmailLabel;

	public UIGrid m_AddedFriendsGrid;
	public UILabel m_AddedFriendLabelToClone;

	public UIGrid m_FriendRequestsGrid;
	public JALVIBEXServerConfirmFriendRequest m_FriendConfirmRequestToClone;

	public UIInput m_AddFriendEmailField;
	public UILabel m_AddFriendErrorMessageLabel;

	public UILabel m_LoadingTextField;

	/// <summary>
	/// Each flag is true only between sending its request and the matching success or error event,
	/// so events from requests sent elsewhere leave the panels alone.
	/// </summary>
	private bool m_LoggingIn;
	private bool m_CreatingAccount;
	private bool m_AddingFriend;

	/// <summary>
	/// Rows this component created; they are destroyed and rebuilt on each matching friend-list
	/// event.
	/// </summary>
	private List<UILabel> m_ClonedAddedFriends = new List<UILabel>();
	private List<JALVIBEXServerConfirmFriendRequest> m_ClonedConfirmedFriends = new List<JALVIBEXServerConfirmFriendRequest>();

	void Awake() {
		m_Instance = this;
		DontDestroyOnLoad(gameObject);

		//Register Callback Handlers
	    JALVIBEXServerManager.OnUserLogin += OnUserLogin;
	    JALVIBEXServerManager.OnUserCreated += OnUserCreated;
	    JALVIBEXServerManager.OnServerResponseError += OnServerResponseError;
	    JALVIBEXServerManager.OnFriendAdded += OnFriendAdded;
	    JALVIBEXServerManager.OnFriendRequests += OnFriendRequests;
	    JALVIBEXServerManager.OnFriendApproved += OnFriendApproved;
	}
	
	/// <summary>
	/// The server events are static, so unsubscribing here keeps them from calling handlers on a
	/// destroyed object.
	/// </summary>
	void OnDestroy() {
        JALVIBEXServerManager.OnUserLogin -= OnUserLogin;
        JALVIBEXServerManager.OnUserCreated -= OnUserCreated;
        JALVIBEXServerManager.OnServerResponseError -= OnServerResponseError;
        JALVIBEXServerManager.OnFriendAdded -= OnFriendAdded;
        JALVIBEXServerManager.OnFriendRequests -= OnFriendRequests;
        JALVIBEXServerManager.OnFriendApproved -= OnFriendApproved;
    }

	void Start() {
		// The popup starts hidden until a Show method is called.
		_HidePopup();
	}

	private UILabel CloneAddedFriendLabel() {
		// The clone is created unparented; the caller moves it into a grid and resets its position
		// and scale.
		GameObject go = Instantiate(m_AddedFriendLabelToClone.gameObject) as GameObject;
		go.SetActive(true);

		return go.GetComponent<UILabel>();
	}

	private JALVIBEXServerConfirmFriendRequest CloneFriendConfirmRequest() {
		GameObject go = Instantiate(m_FriendConfirmRequestToClone.gameObject) as GameObject;
		go.SetActive(true);

		return go.GetComponent<JALVIBEXServerConfirmFriendRequest>();
	}

	/// <summary>
	/// ALL and MY_REQ replies rebuild the grid of approved friends, and FRIEND_REQ replies rebuild
	/// the grid of pending or new incoming requests. _ShowViewFriendsRoot sends both queries, so
	/// two events arrive and each one rebuilds only its own grid.
	/// </summary>
	void OnFriendRequests(ServerStateObject a_SSO, List<JALVIBEXServerFriendRequest> a_FriendRequests, FriendRequestAction a_Action) {
		if(a_Action == FriendRequestAction.ALL || a_Action == FriendRequestAction.MY_REQ) {
			foreach (UILabel label in m_ClonedAddedFriends) {
				Destroy(label.gameObject);
			}
			m_ClonedAddedFriends.Clear();

			foreach(JALVIBEXServerFriendRequest friendReq in a_FriendRequests) {
				if(friendReq.m_Status == FriendRequestStatus.AcceptedRequest) {
					UILabel label = CloneAddedFriendLabel();
					label.transform.parent = m_AddedFriendsGrid.transform;
					label.transform.localPosition = Vector3.zero;
					label.transform.localScale = new Vector3(40,40,1);
					label.text = friendReq.m_UserID.Substring(1); //Remove account type marker
					label.name = "Friend_" + friendReq.m_UserID;
					m_ClonedAddedFriends.Add(label);
				}
			}
		}
		else if(a_Action == FriendRequestAction.FRIEND_REQ) {
			foreach(JALVIBEXServerConfirmFriendRequest label in m_ClonedConfirmedFriends) {
				Destroy(label.gameObject);
			}
			m_ClonedConfirmedFriends.Clear();

			foreach(JALVIBEXServerFriendRequest friendReq in a_FriendRequests) {
				if(friendReq.m_Status == FriendRequestStatus.PendingRequest || friendReq.m_Status == FriendRequestStatus.NewFriendRequest) {
					JALVIBEXServerConfirmFriendRequest label = CloneFriendConfirmRequest();
					label.transform.parent = m_FriendRequestsGrid.transform;
					label.transform.localPosition = Vector3.zero;
					label.transform.localScale = Vector3.one;
					label.SetUserID(friendReq.m_UserID);
					label.name = "ConfirmFriend_" + friendReq.m_UserID;
					m_ClonedConfirmedFriends.Add(label);
				}
			}
		}

		// Both grids are laid out again on every event, even when only one of them changed.
		m_AddedFriendsGrid.Reposition();
		m_FriendRequestsGrid.Reposition();
	}

	void OnUserLogin(ServerStateObject a_SSO, UserDetails a_User) {
		// Only a login started by DoLogin closes the popup; other logins are ignored here.
		if(m_LoggingIn) {
			Debug.Log("Successfully logged in as [" + a_User + "]!");
			m_LoggingIn = false;
			_HidePopup();
		}
	}

	void OnUserCreated(ServerStateObject a_SSO, UserDetails a_User) {
		if(m_CreatingAccount) {
			Debug.Log("Successfully created the account [" + a_User + "].");
			m_CreatingAccount = false;
			_HidePopup();
		}
	}

	void OnFriendAdded(ServerStateObject a_SSO, string a_FriendUsername) {
		if(m_AddingFriend) {
			Debug.Log("Successfully requested to add a friend [" + a_FriendUsername + "].");
			m_AddingFriend = false;
			// Success goes back to the add-friend panel with a message and an empty field, ready
			// for the next address.
			_ShowAddFriendsRoot("Friend request to " + a_FriendUsername.Substring(1) + " sent successfully!");
			m_AddFriendEmailField.text = string.Empty;
		}
	}

	void OnFriendApproved(ServerStateObject a_SSO, string a_FriendUsername) {
		// Reloads only while the friend list is visible; the reload sends both queries again, so
		// the approved user moves from the requests grid to the friends grid.
		if(m_ViewFriendsRoot.activeSelf) {
			Debug.Log("Just approved a friend - reloading friends list...");
			_ShowViewFriendsRoot();
		}
	}

	void OnServerResponseError(ServerStateObject a_SSO, string a_Response, string a_ErrorMessage) {
		// An error counts only if its message type matches a request this popup has in flight.
		// Failed logins and account creation also clear the saved login details, so the form is
		// not filled in again with them.
		if(a_SSO.MessageType == ServerMessageType.UserLogin && m_LoggingIn) {
			Debug.LogWarning("Error while logging in - [" + a_ErrorMessage + "] - [" + a_Response + "]. Showing popup again.");
			JALVIBEXServerAsyncGameManager.DoClearSavedLoginDetails();
			m_LoggingIn = false;
			_ShowLoginRoot();
		}
		else if(a_SSO.MessageType == ServerMessageType.UserCreate && m_CreatingAccount) {
			Debug.LogWarning("Error while creating user - [" + a_ErrorMessage + "] - [" + a_Response + "]. Showing popup again.");
			JALVIBEXServerAsyncGameManager.DoClearSavedLoginDetails();
			m_CreatingAccount = false;
			_ShowRegisterRoot();
		}
		else if(a_SSO.MessageType == ServerMessageType.FriendAdd && m_AddingFriend) {
			Debug.LogWarning("Error while adding friend - [" + a_ErrorMessage + "] - [" + a_Response + "]. Showing popup again.");
			m_AddingFriend = false;
			_ShowAddFriendsRoot("Error adding friend [" + a_Response + "], [" + a_ErrorMessage + "]");
		}
	}

	//Utility Functions
	public static string GetUsernameFromEmail(string a_Email) {
		return "E" + a_Email;
	}

	private static bool EmailIsValid(string a_Email) {
		const string MatchEmailPattern =
		@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
		@"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
		@".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
		return System.Text.RegularExpressions.Regex.IsMatch(a_Email, MatchEmailPattern);
	}

	//Button Pressed Functions
	private void DoCancelLogin() {
		_HidePopup();
	}

	private void DoLogout() {
		Debug.Log("User requested to logout. Logging out now...");
		JALVIBEXServerAsyncGameManager.DoLogoutUser();
		_ShowLoginRoot();
	}

	private void DoCloseLoggedIn() {
		_HidePopup();
	}

	private void DoRegister() {
		_ShowRegisterRoot();
	}

	//Friends Buttons
	private void DoViewFriends() {
		_ShowViewFriendsRoot();
	}

	private void DoFriendsBack() {
		_ShowLoggedInRoot();
	}

	private void DoShowAddFriend() {
		_ShowAddFriendsRoot(string.Empty);
	}

	private void DoLogin() {
		// Lowercasing makes one address always map to one username; the password is only trimmed.
		string email = m_LoginEmailField.text.Trim().ToLower();
		string password = m_LoginPasswordField.text.Trim();

		if(!string.IsNullOrEmpty(email) && !string.IsNullOrEmpty(password) && EmailIsValid(email)) {
			string loginUsername = GetUsernameFromEmail(email);

			m_LoggingIn = true;
	        JALVIBEXServerAsyncGameManager.DoLoginUser(loginUsername, password, m_LoginSavePassword.isChecked, m_LoginAutoLogin.isChecked);
	        // The loading panel stays up until OnUserLogin or a UserLogin error clears
	        // m_LoggingIn.
	        _ShowLoadingRoot("Logging in...");
		}
		else {
			// Bad input only logs, and the login panel stays as it is.
			Debug.LogWarning("Email or password are null / empty! Email = [" + email + "], password empty = [" + string.IsNullOrEmpty(password) + "]. Valid email = [" + EmailIsValid(email) + "]");
		}
	}

	private void DoRegisterBack() {
		_ShowLoginRoot();
	}

	private void DoAddFriendBack() {
		_ShowViewFriendsRoot();
	}

	private void DoAddFriend() {
		string email = m_AddFriendEmailField.text.Trim().ToLower();

		if(!string.IsNullOrEmpty(email) && EmailIsValid(email)) {
			string username = GetUsernameFromEmail(email);
			Debug.Log("Trying to add friend with account [" + username + "]...");
			m_AddingFriend = true;
			JALVIBEXServerCommunication.FriendAddAsync(username, true, "Be my friend!");
			_ShowLoadingRoot("Adding friend...");
		}
		else {
			Debug.LogWarning("Friend email is null or empty!");
			// Unlike login, bad input here is reported on the panel itself.
			m_AddFriendErrorMessageLabel.text = "Please enter a valid email address";
		}
	}

	private void DoCreateAccount() {
		string email = m_RegisterEmailField.text.Trim().ToLower();
		string screenName = m_RegisterScreenNameField.text.Trim();
		string password = m_RegisterPasswordField.text.Trim();
		string confirmPassword = m_RegisterPasswordConfirmField.text.Trim();

		// Checks run in order (passwords match, then nothing empty, then email format); any
		// failure only logs and leaves the register panel open.
		if(password != confirmPassword) {
			Debug.LogWarning("passwords do not match!");
			return;
		}

		if(string.IsNullOrEmpty(email) || string.IsNullOrEmpty(screenName) || string.IsNullOrEmpty(password)) {
			Debug.LogWarning("email, screen name, or password is null / empty! Email [" + email + "], screenName [" + screenName + "], password empty [" + string.IsNullOrEmpty(password) + "].");
			return;
		}

		if(!EmailIsValid(email)) {
			Debug.LogWarning("Your email [" + email + "] is invalid for an email address!");
			return;
		}

		string username = GetUsernameFromEmail(email);

		m_CreatingAccount = true;

		// The prefixed username and the plain email are both sent.
		JALVIBEXServerAsyncGameManager.DoCreateUser(username, screenName, email, password, m_RegisterSavePassword.isChecked, m_RegisterAutoLogin.isChecked);
		_ShowLoadingRoot("Creating account...");
	}

	//Public functions to show / hide popup canvas
	public static void ShowLoginRoot() {
		// Each static wrapper forwards to the instance, and does nothing if no popup exists yet.
		if(m_Instance != null) {
			m_Instance._ShowLoginRoot();
		}
	}

	public static void ShowRegisterRoot() {
		if(m_Instance != null) {
			m_Instance._ShowRegisterRoot();
		}
	}

	public static void ShowLoggedInRoot() {
		if(m_Instance != null) {
			m_Instance._ShowLoggedInRoot();
		}
	}

	public static void ShowViewFriendsRoot() {
		if(m_Instance != null) {
			m_Instance._ShowViewFriendsRoot();
		}
	}

	public static void ShowAddFriendsRoot(string a_ErrorMessage = "") {
		if(m_Instance != null) {
			m_Instance._ShowAddFriendsRoot(a_ErrorMessage);
		}
	}

	public static void ShowLoadingRoot(string a_Message) {
		if(m_Instance != null) {
			m_Instance._ShowLoadingRoot(a_Message);
		}
	}

	public static void HidePopup() {
		if(m_Instance != null) {
			m_Instance._HidePopup();
		}
	}

	public void _ShowLoginRoot() {
		m_LoginRoot.gameObject.SetActive(true);
		m_RegisterRoot.gameObject.SetActive(false);
		m_LoggedInRoot.gameObject.SetActive(false);
		m_LoadingRoot.gameObject.SetActive(false);
		m_ViewFriendsRoot.gameObject.SetActive(false);
		m_AddFriendRoot.gameObject.SetActive(false);

		// Fills in the form from saved details; the saved username holds the prefixed form, so the
		// field gets the plain email.
		if(!string.IsNullOrEmpty(JALVIBEXServerAsyncGameManager.SavedUsername)) {
			string username = JALVIBEXServerAsyncGameManager.SavedUsername;
			username = username.Substring(1); //strip away account type marker.

			m_LoginEmailField.text = username;
		}

		if(!string.IsNullOrEmpty(JALVIBEXServerAsyncGameManager.SavedPassword)) {
			m_LoginPasswordField.text = JALVIBEXServerAsyncGameManager.SavedPassword;
			// Masks the pre-filled password in the label.
			m_LoginPasswordField.label.password = true;
		}

		m_SuperParent.SetActive(true);
	}

	public void _ShowRegisterRoot() {
		m_LoginRoot.gameObject.SetActive(false);
		m_RegisterRoot.gameObject.SetActive(true);
		m_LoggedInRoot.gameObject.SetActive(false);
		m_LoadingRoot.gameObject.SetActive(false);
		m_ViewFriendsRoot.gameObject.SetActive(false);
		m_AddFriendRoot.gameObject.SetActive(false);

		m_SuperParent.SetActive(true);
	}

	public void _ShowLoggedInRoot() {
		m_LoginRoot.gameObject.SetActive(false);
		m_RegisterRoot.gameObject.SetActive(false);
		m_LoggedInRoot.gameObject.SetActive(true);
		m_LoadingRoot.gameObject.SetActive(false);
		m_ViewFriendsRoot.gameObject.SetActive(false);
		m_AddFriendRoot.gameObject.SetActive(false);

		// Reads the current user at the moment the panel opens; the labels are not refreshed while
		// it stays open.
		m_ScreenNameLabel.text = "Logged in as " + JALVIBEXServerAsyncGameManager.CurrentUser.m_ScreenName;
		m_EmailLabel.text = JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID.Substring(1); //strip away account type marker.

		m_SuperParent.SetActive(true);
	}

	public void _ShowViewFriendsRoot() {
		m_LoginRoot.gameObject.SetActive(false);
		m_RegisterRoot.gameObject.SetActive(false);
		m_LoggedInRoot.gameObject.SetActive(false);
		m_LoadingRoot.gameObject.SetActive(false);
		m_ViewFriendsRoot.gameObject.SetActive(true);
		m_AddFriendRoot.gameObject.SetActive(false);

		//Get Friend lists
		JALVIBEXServerCommunication.FriendRequestsAsync(FriendRequestAction.ALL, string.Empty);
		JALVIBEXServerCommunication.FriendRequestsAsync(FriendRequestAction.FRIEND_REQ, string.Empty);

		m_SuperParent.SetActive(true);
	}

	public void _ShowAddFriendsRoot(string a_ErrorMessage = "") {
		m_LoginRoot.gameObject.SetActive(false);
		m_RegisterRoot.gameObject.SetActive(false);
		m_LoggedInRoot.gameObject.SetActive(false);
		m_LoadingRoot.gameObject.SetActive(false);
		m_ViewFriendsRoot.gameObject.SetActive(false);
		m_AddFriendRoot.gameObject.SetActive(true);

		// Passing an empty string clears any earlier message.
		m_AddFriendErrorMessageLabel.text = a_ErrorMessage;

		m_SuperParent.SetActive(true);
	}

	public void _ShowLoadingRoot(string a_Message) {
		m_LoginRoot.gameObject.SetActive(false);
		m_RegisterRoot.gameObject.SetActive(false);
		m_LoggedInRoot.gameObject.SetActive(false);
		m_LoadingRoot.gameObject.SetActive(true);
		m_ViewFriendsRoot.gameObject.SetActive(false);
		m_AddFriendRoot.gameObject.SetActive(false);

		m_LoadingTextField.text = a_Message;

		m_SuperParent.SetActive(true);
	}

	public void _HidePopup() {
		m_SuperParent.SetActive(false);
	}
}
