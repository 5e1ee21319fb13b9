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
		foreach (FieldInfo f in typeof(JALVIBEXServerManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
		{
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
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

	// Runs frames until the reply has come back over the socket and been handled on the main thread.
	static void WaitFor(Func<bool> a_Condition)
	{
		Stopwatch watch = Stopwatch.StartNew();
		while (!a_Condition())
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no reply");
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
	public void O2_WrongPasswordAndExistingAccountAreRefused()
	{
		CreateUser("Ea@b.cd", "Alice");
		List<string> errors = new List<string>();
		JALVIBEXServerManager.OnServerResponseError += (s, r, m) => errors.Add(s.MessageType + ": " + m);

		JALVIBEXServerCommunication.UserLoginAsync("Ea@b.cd", "wrong");
		JALVIBEXServerCommunication.UserCreateAsync("Ea@b.cd", "a@b.cd", "Mallory", "x");
		WaitFor(() => errors.Count == 2);
		Assert.Contains("UserLogin: Invalid username or password", errors);
		Assert.Contains("UserCreate: User already exists", errors);
		Assert.Equal("Alice", StandInServer.GameState.Users["Ea@b.cd"].ScreenName);
		Assert.Equal("pw", StandInServer.GameState.Users["Ea@b.cd"].Password);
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
