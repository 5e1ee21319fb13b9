// The game-server client's objects as the scenes hold them: the server manager and account popup (persistent, made by
// the pre-main-menu scene) and, on the main menu, the server button, name label, games badge and the debug server panel.
using UnityEngine;

public static class ServerScenes
{
	// For the scPreMainMenu builder: both objects keep themselves across loads (their Awake calls DontDestroyOnLoad).
	public static void AddPersistentServerObjects()
	{
		new GameObject("JALVIBEXServerManager").AddComponent<JALVIBEXServerManager>();
		AddAccountPopup();
	}

	// For the scMainMenu builder.
	public static void AddMainMenuServerParts(Transform a_Parent)
	{
		GameObject button = Child(a_Parent, "JALVIBEXServerButton", false);
		button.AddComponent<UISprite>();
		JALVIBEXServerButton serverButton = button.AddComponent<JALVIBEXServerButton>();
		serverButton.m_JALVIBEXServerButton = button.AddComponent<UIButton>();
		serverButton.m_AuthenticatedColor = Color.green;
		serverButton.m_NotAuthenticatedColor = Color.grey;
		button.SetActive(true);

		GameObject name = Child(a_Parent, "JALVIBEXServerNameLabel", false);
		name.AddComponent<JALVIBEXServerNameUpdater>().m_JALVIBEXServerNameLabel = name.AddComponent<UILabel>();
		name.SetActive(true);

		GameObject badge = Child(a_Parent, "JALVIBEXServerNotifications", false);
		JALVIBEXServerNotifications notifications = badge.AddComponent<JALVIBEXServerNotifications>();
		notifications.m_NotificationSprite = Child(badge.transform, "NotificationSprite", true).AddComponent<UISprite>();
		notifications.m_NotificationCount = Child(badge.transform, "NotificationCount", true).AddComponent<UILabel>();
		badge.SetActive(true);

		AddTestServerPanel(a_Parent);
	}

	public static JALVIBEXServerAccountCreation AddAccountPopup()
	{
		GameObject popup = new GameObject("JALVIBEXServerAccountPopup");
		popup.SetActive(false);
		JALVIBEXServerAccountCreation account = popup.AddComponent<JALVIBEXServerAccountCreation>();
		Transform panel = Child(popup.transform, "Panel", true).transform;
		account.m_SuperParent = panel.gameObject;

		Transform login = Root(panel, "LoginRoot", out account.m_LoginRoot);
		account.m_LoginEmailField = Input(login, "LoginEmail");
		account.m_LoginPasswordField = Input(login, "LoginPassword");
		account.m_LoginSavePassword = Child(login, "LoginSavePassword", true).AddComponent<UICheckbox>();
		account.m_LoginAutoLogin = Child(login, "LoginAutoLogin", true).AddComponent<UICheckbox>();
		Button(login, "LoginButton", popup, "DoLogin");
		Button(login, "RegisterButton", popup, "DoRegister");
		Button(login, "CancelLoginButton", popup, "DoCancelLogin");

		Transform register = Root(panel, "RegisterRoot", out account.m_RegisterRoot);
		account.m_RegisterEmailField = Input(register, "RegisterEmail");
		account.m_RegisterScreenNameField = Input(register, "RegisterScreenName");
		account.m_RegisterPasswordField = Input(register, "RegisterPassword");
		account.m_RegisterPasswordConfirmField = Input(register, "RegisterPasswordConfirm");
		account.m_RegisterSavePassword = Child(register, "RegisterSavePassword", true).AddComponent<UICheckbox>();
		account.m_RegisterAutoLogin = Child(register, "RegisterAutoLogin", true).AddComponent<UICheckbox>();
		Button(register, "CreateAccountButton", popup, "DoCreateAccount");
		Button(register, "RegisterBackButton", popup, "DoRegisterBack");

		Transform loggedIn = Root(panel, "LoggedInRoot", out account.m_LoggedInRoot);
		account.m_ScreenNameLabel = Child(loggedIn, "ScreenNameLabel", true).AddComponent<UILabel>();
		account.m_EmailLabel = Child(loggedIn, "EmailLabel", true).AddComponent<UILabel>();
		Button(loggedIn, "LogoutButton", popup, "DoLogout");
		Button(loggedIn, "ViewFriendsButton", popup, "DoViewFriends");
		Button(loggedIn, "CloseLoggedInButton", popup, "DoCloseLoggedIn");

		Transform loading = Root(panel, "LoadingRoot", out account.m_LoadingRoot);
		account.m_LoadingTextField = Child(loading, "LoadingLabel", true).AddComponent<UILabel>();

		Transform friends = Root(panel, "ViewFriendsRoot", out account.m_ViewFriendsRoot);
		account.m_AddedFriendsGrid = Child(friends, "FriendsGrid", true).AddComponent<UIGrid>();
		account.m_FriendRequestsGrid = Child(friends, "FriendRequestsGrid", true).AddComponent<UIGrid>();
		account.m_AddedFriendLabelToClone = EngineHost.NewPrefab("AddedFriendLabel").AddComponent<UILabel>();
		account.m_FriendConfirmRequestToClone = ConfirmFriendRequestPrefab();
		Button(friends, "ShowAddFriendButton", popup, "DoShowAddFriend");
		Button(friends, "FriendsBackButton", popup, "DoFriendsBack");

		Transform addFriend = Root(panel, "AddFriendRoot", out account.m_AddFriendRoot);
		account.m_AddFriendEmailField = Input(addFriend, "AddFriendEmail");
		account.m_AddFriendErrorMessageLabel = Child(addFriend, "AddFriendErrorLabel", true).AddComponent<UILabel>();
		Button(addFriend, "AddFriendButton", popup, "DoAddFriend");
		Button(addFriend, "AddFriendBackButton", popup, "DoAddFriendBack");

		popup.SetActive(true);
		return account;
	}

	// The debug server panel; its Update opens it on Escape when the CHEATS_ENABLED define is set.
	public static TestServerGameManager AddTestServerPanel(Transform a_Parent)
	{
		GameObject go = Child(a_Parent, "TestServerGameManager", false);
		TestServerGameManager manager = go.AddComponent<TestServerGameManager>();
		manager.m_ShowDebugs = true;
		Transform popup = Child(go.transform, "TestServerPopup", true).transform;
		manager.m_PopupParent = popup.gameObject;
		manager.m_InputField = Input(popup, "TestServerInput");
		foreach (string handler in new string[] { "UpdateScreenName", "DoCreateAccount", "DoLogin", "AddFriend", "ListAllFriends",
			"ListFriendRequests", "ApproveFriend", "CreateGame", "UpdateGame", "ListGames", "JoinMatchmakingGame", "GetMyProfile", "ClosePopup" })
		{
			Button(popup, "Test" + handler, go, handler);
		}
		go.SetActive(true);
		return manager;
	}

	static JALVIBEXServerConfirmFriendRequest ConfirmFriendRequestPrefab()
	{
		GameObject row = EngineHost.NewPrefab("ConfirmFriendRequest");
		JALVIBEXServerConfirmFriendRequest confirm = row.AddComponent<JALVIBEXServerConfirmFriendRequest>();
		confirm.m_FriendName = Child(row.transform, "FriendName", true).AddComponent<UILabel>();
		confirm.m_AddFriendButton = Button(row.transform, "ConfirmButton", row, "DoConfirmFriendRequest").AddComponent<UIButton>();
		return confirm;
	}

	static GameObject Child(Transform a_Parent, string a_Name, bool a_Active)
	{
		GameObject go = new GameObject(a_Name);
		go.SetActive(a_Active);
		if (a_Parent != null)
		{
			go.transform.parent = a_Parent;
		}
		return go;
	}

	static Transform Root(Transform a_Panel, string a_Name, out GameObject a_Root)
	{
		a_Root = Child(a_Panel, a_Name, false);
		return a_Root.transform;
	}

	static UIInput Input(Transform a_Parent, string a_Name)
	{
		GameObject go = Child(a_Parent, a_Name, true);
		UIInput input = go.AddComponent<UIInput>();
		input.label = Child(go.transform, "Label", true).AddComponent<UILabel>();
		return input;
	}

	static GameObject Button(Transform a_Parent, string a_Name, GameObject a_Target, string a_Function)
	{
		GameObject go = Child(a_Parent, a_Name, true);
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = a_Target;
		message.functionName = a_Function;
		return go;
	}
}
