using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// The game's server client (src) against the stand-in server (stubs/Server), in this process, over real sockets.
public class ServerTests : IDisposable
{
	public ServerTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		foreach (Type t in new Type[] { typeof(JALVIBEXServerManager), typeof(JALVIBEXServerAsyncGameManager) })
		{
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			{
				if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
			}
		}
		JALVIBEXServerCommunication.Logout();
		while (ServerResponseQueue.GetNextResponse() != null) { }
		StandInServer.Start(0, -1);
		JALVIBEXServerCommunication.myPort = StandInServer.TcpPort;
	}

	public void Dispose()
	{
		StandInServer.Stop();
	}

	static GameObject Find(string a_Name) { return EngineHost.Find(a_Name); }
	static void Type(string a_Input, string a_Text) { Find(a_Input).GetComponent<UIInput>().text = a_Text; }
	static void Click(string a_Name) { EngineHost.Click(Find(a_Name)); }
	static string Label(string a_Name) { return Find(a_Name).GetComponent<UILabel>().text; }

	static string[] ActiveRoots()
	{
		return new string[] { "LoginRoot", "RegisterRoot", "LoggedInRoot", "LoadingRoot", "ViewFriendsRoot", "AddFriendRoot" }
			.Where(r => Find(r).activeInHierarchy).ToArray();
	}

	// The server objects of the pre-main-menu scene and the main menu's server parts, as the host builds them.
	static void BuildMenu()
	{
		ServerScenes.AddPersistentServerObjects();
		ServerScenes.AddMainMenuServerParts(null);
		EngineHost.RunFrames(2);
	}

	// Runs frames until the reply has come back over the socket and been handled on the main thread.
	static void WaitFor(Func<bool> a_Condition, int a_Milliseconds = 5000)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!a_Condition())
		{
			Assert.True(watch.ElapsedMilliseconds < a_Milliseconds, "no reply");
			EngineHost.Step();
			JALVIBEXServerManager.ProcessResponses();
			Thread.Sleep(2);
		}
	}

	static UserDetails CreateUser(string a_Id, string a_Name)
	{
		ServerStateObject sso = JALVIBEXServerCommunication.UserCreateAsync(a_Id, a_Id.Substring(1), a_Name, "pw");
		UserDetails user = null;
		JALVIBEXServerManager.OnUserCreated += (s, u) => { if (s == sso) user = u; };
		WaitFor(() => user != null);
		return user;
	}

	static void LogIn(string a_Id)
	{
		ServerStateObject sso = JALVIBEXServerCommunication.UserLoginAsync(a_Id, "pw");
		bool done = false;
		JALVIBEXServerManager.OnUserLogin += (s, u) => done |= s == sso;
		WaitFor(() => done);
	}

	[Fact]
	public void O2_MalformedReplyIsAnErrorWithoutAStaleMessage()
	{
		List<string> errors = new List<string>();
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => errors.Add(s.MessageType + ": " + m);
		JALVIBEXServerCommunication.UserLoginAsync("Enobody@b.cd", "pw");
		WaitFor(() => errors.Count == 1);

		TcpListener garbage = new TcpListener(IPAddress.Loopback, 0);
		garbage.Start();
		JALVIBEXServerCommunication.myPort = ((IPEndPoint)garbage.LocalEndpoint).Port;
		JALVIBEXServerCommunication.GameListAsync();
		using (Socket s = garbage.AcceptSocket())
		{
			s.Receive(new byte[1024]);
			s.Send(new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
			s.Shutdown(SocketShutdown.Both);
		}
		WaitFor(() => errors.Count == 2);
		garbage.Stop();
		Assert.Equal(new[] { "UserLogin: Invalid username or password", "GameList: " }, errors);
	}

	// A reply read to its end closes the client's socket, blocking or not; a dropped or refused
	// connection and an unknown host come back as errors, and their sockets are closed.
	[Fact]
	public void O2_SocketsCloseAndFailuresAreErrors()
	{
		List<string> errors = new List<string>();
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => errors.Add(m);
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		JALVIBEXServerCommunication.myPort = ((IPEndPoint)listener.LocalEndpoint).Port;
		Func<bool, bool> serve = (a_Drop) =>
		{
			using (Socket s = listener.AcceptSocket())
			{
				s.ReceiveTimeout = 2000;
				s.Receive(new byte[1024]);
				s.Send(new byte[] { 1, 2, 3, 4 });
				if (a_Drop)
				{
					Thread.Sleep(100);
					s.LingerState = new LingerOption(true, 0);
					return true;
				}
				s.Shutdown(SocketShutdown.Send);
				return s.Receive(new byte[1024]) == 0;
			}
		};

		System.Threading.Tasks.Task<bool> closed = System.Threading.Tasks.Task.Run(() => serve(false));
		Assert.False(JALVIBEXServerCommunication.SubmitScores(new LeaderboardSubmit()));
		Assert.True(closed.Result);
		System.Threading.Tasks.Task.Run(() => serve(true));
		Assert.False(JALVIBEXServerCommunication.SubmitScores(new LeaderboardSubmit()));

		closed = System.Threading.Tasks.Task.Run(() => serve(false));
		JALVIBEXServerCommunication.GameListAsync();
		WaitFor(() => errors.Count == 1);
		Assert.True(closed.Result);
		System.Threading.Tasks.Task.Run(() => serve(true));
		ServerStateObject dropped = JALVIBEXServerCommunication.GameListAsync();
		WaitFor(() => errors.Count == 2);
		Assert.StartsWith("Error receiving data!", errors[1]);
		Assert.True(dropped.m_Socket.SafeHandle.IsClosed);

		listener.Stop();
		ServerStateObject refused = JALVIBEXServerCommunication.GameListAsync();
		WaitFor(() => errors.Count == 3);
		Assert.StartsWith("Error sending data!", errors[2]);
		Assert.True(refused.m_Socket.SafeHandle.IsClosed);

		FieldInfo server = typeof(JALVIBEXServerCommunication).GetField("myServerName", BindingFlags.Static | BindingFlags.NonPublic);
		FieldInfo address = typeof(JALVIBEXServerCommunication).GetField("ipAddress", BindingFlags.Static | BindingFlags.NonPublic);
		object name = server.GetValue(null);
		server.SetValue(null, "nohost.invalid");
		address.SetValue(null, null);
		try
		{
			JALVIBEXServerCommunication.GameListAsync();
			WaitFor(() => errors.Count == 4, 30000);
			Assert.Equal("No IPs retrieved.", errors[3]);
		}
		finally
		{
			server.SetValue(null, name);
			address.SetValue(null, null);
		}
	}

	[Fact]
	public void O1_CreateAccount()
	{
		BuildMenu();
		Click("JALVIBEXServerButton");
		Click("RegisterButton");
		Assert.Equal(new[] { "RegisterRoot" }, ActiveRoots());
		Type("RegisterEmail", "Alice@Example.com ");
		Type("RegisterScreenName", "Alice");
		Type("RegisterPassword", "secret");
		Type("RegisterPasswordConfirm", "secret");
		Click("CreateAccountButton");
		Assert.Equal(new[] { "LoadingRoot" }, ActiveRoots());

		WaitFor(() => ActiveRoots().Length == 0);
		GameServerState.User user = StandInServer.GameState.Users["Ealice@example.com"];
		Assert.Equal("Alice", user.ScreenName);
		Assert.Equal("secret", user.Password);
		Assert.Equal("Alice", Label("JALVIBEXServerNameLabel"));
		Assert.Equal("Ealice@example.com", JALVIBEXServerAsyncGameManager.SavedUsername);
	}

	[Fact]
	public void O2_LogIn()
	{
		CreateUser("Ea@b.cd", "Alice");
		BuildMenu();
		Click("JALVIBEXServerButton");
		Type("LoginEmail", "A@b.cd");
		Type("LoginPassword", "pw");
		Click("LoginButton");

		WaitFor(() => ActiveRoots().Length == 0);
		Assert.Equal("Alice", Label("JALVIBEXServerNameLabel"));
		Assert.Equal("Ea@b.cd", JALVIBEXServerAsyncGameManager.SavedUsername);
	}

	[Fact]
	public void O2_RefusedLoginAndCreateShowTheirPanelAgain()
	{
		CreateUser("Ea@b.cd", "Alice");
		BuildMenu();
		Click("JALVIBEXServerButton");
		Type("LoginEmail", "a@b.cd");
		Type("LoginPassword", "wrong");
		Click("LoginButton");
		WaitFor(() => ActiveRoots().SequenceEqual(new[] { "LoginRoot" }));
		Assert.Equal("", JALVIBEXServerAsyncGameManager.SavedPassword);
		Assert.Equal("Player", Label("JALVIBEXServerNameLabel"));

		Click("RegisterButton");
		Type("RegisterEmail", "a@b.cd");
		Type("RegisterScreenName", "Mallory");
		Type("RegisterPassword", "x");
		Type("RegisterPasswordConfirm", "x");
		Click("CreateAccountButton");
		WaitFor(() => ActiveRoots().SequenceEqual(new[] { "RegisterRoot" }));
		Assert.Equal("", JALVIBEXServerAsyncGameManager.SavedUsername);
		Assert.Equal("Alice", StandInServer.GameState.Users["Ea@b.cd"].ScreenName);
	}

	[Fact]
	public void O3_LogOut()
	{
		BuildMenu();
		CreateUser("Ea@b.cd", "Alice");
		Assert.Equal("Alice", Label("JALVIBEXServerNameLabel"));
		// The logout button's message (its logged-in panel needs the session manager, which its own Awake removes).
		Find("JALVIBEXServerAccountPopup").SendMessage("DoLogout");
		Assert.Equal("Player", Label("JALVIBEXServerNameLabel"));
		Assert.Equal(new[] { "LoginRoot" }, ActiveRoots());

		string error = null;
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => error = r;
		JALVIBEXServerCommunication.GameListAsync();
		WaitFor(() => error != null);
		Assert.Contains("Not logged in", error);
	}

	[Fact]
	public void O4_Friends()
	{
		BuildMenu();
		CreateUser("Eb@b.cd", "Bob");
		CreateUser("Ea@b.cd", "Alice");
		JALVIBEXServerAccountCreation.ShowAddFriendsRoot();
		Type("AddFriendEmail", "b@b.cd");
		Click("AddFriendButton");
		WaitFor(() => Label("AddFriendErrorLabel") == "Friend request to b@b.cd sent successfully!");
		Assert.Equal('P', StandInServer.GameState.Friends.Single(l => l.From == "Ea@b.cd" && l.To == "Eb@b.cd").State);

		LogIn("Eb@b.cd");
		JALVIBEXServerAccountCreation.ShowViewFriendsRoot();
		WaitFor(() => Find("ConfirmFriend_Ea@b.cd") != null);
		Assert.Equal("a@b.cd", Find("ConfirmFriend_Ea@b.cd/FriendName").GetComponent<UILabel>().text);
		Click("ConfirmFriend_Ea@b.cd/ConfirmButton");

		WaitFor(() => Find("Friend_Ea@b.cd") != null && Find("ConfirmFriend_Ea@b.cd") == null);
		Assert.Equal("a@b.cd", Label("Friend_Ea@b.cd"));
		Assert.Equal('A', StandInServer.GameState.Friends.Single().State);
	}

	[Fact]
	public void O5_PanelsAndServerButton()
	{
		JALVIBEXServerAsyncGameManager.SavedUsername = "Ea@b.cd";
		JALVIBEXServerAsyncGameManager.SavedPassword = "pw";
		BuildMenu();
		Assert.Empty(ActiveRoots());
		Assert.Equal(Color.grey, Find("JALVIBEXServerButton").GetComponent<UISprite>().color);

		Click("JALVIBEXServerButton");
		Assert.Equal(new[] { "LoginRoot" }, ActiveRoots());
		Assert.Equal("a@b.cd", Find("LoginEmail").GetComponent<UIInput>().text);
		Assert.Equal("pw", Find("LoginPassword").GetComponent<UIInput>().text);
		Assert.True(Find("LoginPassword").GetComponent<UIInput>().label.password);
		Click("RegisterButton");
		Assert.Equal(new[] { "RegisterRoot" }, ActiveRoots());
		Click("RegisterBackButton");
		Assert.Equal(new[] { "LoginRoot" }, ActiveRoots());
		Click("CancelLoginButton");
		Assert.Empty(ActiveRoots());
	}

	[Fact]
	public void O6_NameLabelAndGamesBadge()
	{
		SecurePlayerPrefs.SetString("JALVIBEXServerLastUserName", "Carol");
		BuildMenu();
		Assert.Equal("Carol", Label("JALVIBEXServerNameLabel"));
		// The session manager's own Awake removes it, so no server game waits on this player.
		Assert.False(Find("NotificationCount").activeSelf);
		Assert.False(Find("NotificationSprite").activeSelf);
	}

	// Escape opens the panel only in the cheats build (README: ExtraDefines=CHEATS_ENABLED); only that build runs its buttons.
	[Fact]
	public void O7_DebugServerPanel()
	{
		BuildMenu();
		UnityEngine.Input.SetKey(KeyCode.Escape, true);
		EngineHost.Step();
		Assert.Equal(jalvibexBuildHelper.HasDefine("CHEATS_ENABLED"), Find("TestServerPopup").activeSelf);
		if (!jalvibexBuildHelper.HasDefine("CHEATS_ENABLED"))
			return;

		string error = null;
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => error = r;
		Func<int> answers = () => EngineHost.Log.Count(l => l.StartsWith("On"));
		foreach (string[] step in new[] { new[] { "bob", "DoCreateAccount" }, new[] { "alice", "DoCreateAccount" }, new[] { "alice", "DoLogin" },
			new[] { "bo", "ListAllFriends" }, new[] { "", "GetMyProfile" }, new[] { "bob", "CreateGame" }, new[] { "1", "UpdateGame" },
			new[] { "", "ListGames" }, new[] { "bob", "AddFriend" } })
		{
			int before = answers();
			Type("TestServerInput", step[0]);
			Click("Test" + step[1]);
			WaitFor(() => answers() > before);
			Assert.Null(error);
		}
		Assert.Contains(EngineHost.Log, l => l.StartsWith("OnFriendSearch") && l.Contains("found 1 friends"));
		Assert.Contains(EngineHost.Log, l => l.StartsWith("OnGameUpdated") && l.Contains("ID[1]") && l.Contains("NumPlayers[2]"));
		Assert.Contains(EngineHost.Log, l => l.StartsWith("OnGameList") && l.Contains("found 1 games"));
		Assert.Equal(new[] { "alice", "bob" }, StandInServer.GameState.Games["1"].Players.Select(p => p.UserId));
		Assert.Equal('P', StandInServer.GameState.Friends.Single().State);

		Click("TestJoinMatchmakingGame");
		WaitFor(() => EngineHost.Log.Any(l => l.Contains("GameMatchmaking): [R|G|||]")));
	}

	[Fact]
	public void O8_GamesLeaderboardsGiftsEvents()
	{
		CreateUser("Eb@b.cd", "Bob");
		CreateUser("Ea@b.cd", "Alice");
		GameData submitted = null, updated = null;
		List<GameData> list = null;
		LeaderboardEntry[] entries = null;
		string error = null;
		JALVIBEXServerManager.OnGameSubmitted += (s, g) => submitted = g;
		JALVIBEXServerManager.OnGameUpdated += (s, g) => updated = g;
		JALVIBEXServerManager.OnGameList += (s, l) => list = l;
		JALVIBEXServerManager.OnLeaderboardList += (s, e, r) => entries = e;
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => error = m;

		GameData game = new GameData() { m_Action = GameData.Action.Create };
		game.m_Players.Add(new GameData.GamePlayer() { m_UserID = "Ea@b.cd" });
		game.m_Players.Add(new GameData.GamePlayer() { m_UserID = "Eb@b.cd" });
		JALVIBEXServerCommunication.GameSubmitAsync(game);
		WaitFor(() => submitted != null);
		Assert.Same(game, submitted);
		Assert.Equal("1", game.m_Version);

		game.m_Action = GameData.Action.Update;
		game.m_GameData = "QUJD";
		JALVIBEXServerCommunication.GameSubmitAsync(game);
		WaitFor(() => game.m_Version == "2");
		JALVIBEXServerCommunication.GameSubmitAsync(new GameData() { m_GameID = "1", m_Version = "1", m_GameData = "old" });
		WaitFor(() => error != null);
		Assert.Equal("Stale version", error);
		game.m_Action = GameData.Action.Finish;
		JALVIBEXServerCommunication.GameSubmitAsync(game);
		WaitFor(() => game.m_Version == "3");

		JALVIBEXServerCommunication.GameUpdateAsync("1");
		JALVIBEXServerCommunication.GameListAsync();
		WaitFor(() => updated != null && list != null);
		Assert.Equal(new[] { "Ea@b.cd", "Eb@b.cd" }, updated.m_Players.Select(p => p.m_UserID));
		Assert.Equal("QUJD", updated.m_GameData);
		Assert.Equal(GameData.Status.Complete, list.Single().m_GameStatus);
		Assert.Equal("3", JALVIBEXServerCommunication.ListGameData(GameStatus.Complete, "Eb@b.cd")[0].m_Version);

		Assert.True(JALVIBEXServerCommunication.SubmitScores(new LeaderboardSubmit() { m_Score = 50 }));
		LogIn("Eb@b.cd");
		bool scored = false;
		JALVIBEXServerManager.OnLeaderboardSubmit += (s, l) => scored = l[0].m_Score == 70;
		JALVIBEXServerCommunication.LeaderboardSubmitAsync(new LeaderboardSubmit() { m_Score = 70 });
		WaitFor(() => scored);
		JALVIBEXServerCommunication.LeaderboardListAsync(JALVIBEXServerCommunication.LeaderboardId.Max, LeaderboardRetrievalType.All, "", 10);
		WaitFor(() => entries != null);
		Assert.Equal(new[] { "Bob:70:1", "Alice:50:2" }, entries.Select(e => e.m_ScreenName + ":" + e.ScoreInt + ":" + e.m_Rank));
		Assert.Equal(2, JALVIBEXServerCommunication.RetrieveFriendScores(JALVIBEXServerCommunication.LeaderboardId.Max, "Ea@b.cd")[0].m_Rank);

		JALVIBEXServerCommunication.GiftGiveAsync(new JALVIBEXServerGift() { m_RecipientUserID = "Ea@b.cd", m_GiftID = "gold", m_Message = "hi" });
		JALVIBEXServerCommunication.EventTrackingAsync(new EventTrackingRequest(7));
		JALVIBEXServerCommunication.TrackEvent(new EventTrackingRequest(8));
		WaitFor(() => StandInServer.GameState.Gifts.Count == 1 && StandInServer.GameState.Events.Count == 2);
		LogIn("Ea@b.cd");
		JALVIBEXServerCommunication.GiftResponseAsync(new JALVIBEXServerGiftResponse() { m_ServerGiftID = "1", m_Accept = true });
		WaitFor(() => StandInServer.GameState.Gifts["1"].Status == 'A');
	}
}
