using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests : IDisposable
{
	public ServicesTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		// The service stand-ins are a fresh device; handlers left by earlier worlds are dropped.
		GameCenterBinding.Reset();
		GameCenterTurnBasedBinding.Reset();
		GoogleGamesBinding.Reset();
		foreach (Type t in new[] { typeof(GameCenterManager), typeof(GameCenterTurnBasedManager), typeof(GoogleGamesManager), typeof(FacebookManager), typeof(TwitterAndroidManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public))
				f.SetValue(null, null);
		foreach (FieldInfo f in typeof(GameCenterScoreRetrievalManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
			if (f.GetValue(null) is System.Collections.IList)
				((System.Collections.IList)f.GetValue(null)).Clear();
			else if (!f.IsLiteral)
				f.SetValue(null, null);
		typeof(ShowOpenClikOnEnable).GetField("m_HasRequestedAd", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
		SceneBuilders.RegisterAll();
	}

	// Later tests meet a signed-out device again.
	public void Dispose()
	{
		GameCenterBinding.Reset();
		GameCenterTurnBasedBinding.Reset();
		GoogleGamesBinding.Reset();
	}

	static GameObject Find(string a_Path)
	{
		GameObject go = EngineHost.Find(a_Path);
		Assert.NotNull(go);
		return go;
	}

	static bool Logged(string a_Line)
	{
		return EngineHost.Log.Exists(l => l.Contains(a_Line));
	}

	// The main menu, reached from the start as the host reaches it.
	static void OpenMainMenu()
	{
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU && EngineHost.Find("GameCenterButton") != null, 600));
		EngineHost.RunFrames(2);
	}

	// Clicks an object once it shows, as the host does, and lets three seconds pass.
	static void Click(string a_Path)
	{
		GameObject go = Find(a_Path);
		Assert.True(EngineHost.RunUntil(() => go.activeInHierarchy, 3000), a_Path + " never shows");
		EngineHost.Click(go);
		EngineHost.RunSeconds(3);
	}

	// From the start, the first level played with no towers to its score screen, as the host plays it.
	static ScoreScreenManager PlayToScoreScreen()
	{
		OpenMainMenu();
		foreach (string path in new[] { "PlayButton", "PopupNoButton", "Level1/LevelButton", "EasyButton", "TowerSelection(Clone)/ChooseButton", "TowerNextButton", "SpawnButton", "FinishButton" })
			Click(path);
		return Find("ScoreScreen").GetComponent<ScoreScreenManager>();
	}

	[Fact]
	public void G1_GameCenterButtonNameAndScoreScreenSignIn()
	{
		OpenMainMenu();
		UISprite button = Find("GameCenterButton/Sprite").GetComponent<UISprite>();
		UILabel name = Find("GameCenterName").GetComponent<UILabel>();
		Assert.Equal(Color.grey, button.color);
		Assert.Equal("Player", name.text);

		// Signs in; the button and the label follow on the next frame.
		EngineHost.Click(Find("GameCenterButton"));
		Assert.Equal(Color.grey, button.color);
		EngineHost.Step();
		Assert.Equal(Color.white, button.color);
		Assert.Equal(GameCenterBinding.LOCAL_PLAYER_ALIAS, name.text);
		EngineHost.Click(Find("GameCenterButton"));
		Assert.True(Logged("GameCenterBinding.showAchievements"));

		// Signed out on the next start, the cached alias shows; the score screen signs in again.
		GameCenterBinding.Reset();
		OpenMainMenu();
		Assert.Equal(GameCenterBinding.LOCAL_PLAYER_ALIAS, Find("GameCenterName").GetComponent<UILabel>().text);
		PlayToScoreScreen();
		Click("SignInToGameCenterButton");
		Assert.True(GameCenterBinding.isPlayerAuthenticated());
	}

	[Fact]
	public void G2_ScoreLookupAndSubmission()
	{
		// Signed in, a level's new high score goes to its Game Center board and comes back to the ranking manager.
		GameCenterBinding.authenticateLocalPlayer();
		PlayToScoreScreen();
		EngineHost.RunFrames(3);
		string board = LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID;
		Assert.Equal("grp.sctd.level1", board);
		Assert.Equal(LevelSelectScreenManager.m_LevelToLoad.LevelHighScore, GameCenterAsyncRankingManager.GetMyScoreForLeaderboardID(board).value);

		System.Collections.Generic.List<GameCenterScore> scores = null;
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(GameCenterBinding.playerIdentifier(), board, (r, list) => scores = list);
		EngineHost.RunFrames(2);
		Assert.Equal(2220, scores[0].value);
	}

	[Fact]
	public void G2_SignedOutLookupRetriesThenGivesUp()
	{
		OpenMainMenu();
		GameCenterScoreRetrievalRequest request = null;
		System.Collections.Generic.List<GameCenterScore> scores = new System.Collections.Generic.List<GameCenterScore>();
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer("G:9", "grp.sctd.level1", (r, list) => { request = r; scores = list; });
		GameCenterScoreSubmissionRequest submission = null;
		bool submitted = true;
		GameCenterScoreRetrievalManager.ReportGameCenterScore("grp.sctd.level1", 5, 0, (r, ok) => { submission = r; submitted = ok; });

		// Each failure comes a frame later and is retried: the fifth gives up.
		EngineHost.RunFrames(4);
		Assert.Null(request);
		EngineHost.Step();
		Assert.Equal(5, request.m_AttemptNumber);
		Assert.Null(scores);
		Assert.Equal(5, submission.m_AttemptNumber);
		Assert.False(submitted);
	}

	[Fact]
	public void G3_AchievementsReportedOnce()
	{
		GameCenterBinding.authenticateLocalPlayer();
		HelperFunctions.UpdateGameCenterAchievement(Constants.ACHIEVEMENT_MP_CENTER, 50f);
		HelperFunctions.UpdateGameCenterAchievement(Constants.ACHIEVEMENT_MP_CENTER, 100f);
		HelperFunctions.UpdateGameCenterAchievement(Constants.ACHIEVEMENT_MP_CENTER, 100f);
		Assert.Single(EngineHost.Log.FindAll(l => l.Contains("reportAchievement(" + Constants.ACHIEVEMENT_MP_CENTER + ", 100)")));
		Assert.Equal(1, SecurePlayerPrefsiCloud.GetInt("GCAsub" + Constants.ACHIEVEMENT_MP_CENTER, 0, false));

		// Game Center's progress comes back to the local tracker.
		GameCenterManager.achievementsLoaded += KillAchievementTracker.UpdateKillAchievementsCounts;
		GameCenterBinding.getAchievements();
		EngineHost.Step();
		Assert.Equal(100f, PlayerPrefs.GetFloat("KillAchievement_" + Constants.ACHIEVEMENT_MP_CENTER, 0f));
	}

	[Fact]
	public void G4_FriendPhotosOnLevelSelect()
	{
		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
		OpenMainMenu();
		Click("PlayButton");
		Click("PopupNoButton");
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;
		GameCenterBinding.authenticateLocalPlayer();
		for (int i = 0; i < 3; i++)
			GameCenterBinding.AddPlayer("G:" + (10 + i), "Friend" + i, true);
		System.Collections.Generic.List<GameCenterPlayer> friends = null;
		GameCenterManager.playerDataLoaded += p => friends = p;
		GameCenterBinding.retrieveFriends(true, true);
		EngineHost.Step();
		Assert.Equal(3, friends.Count);

		// The friends list is handed on by the async Game Center manager, which the code switches off: here the test hands it on.
		int[] shown = new int[3];
		for (int level = 0; level < 3; level++)
		{
			LevelSelectionPerfectIcons icons = Find("Level" + (level + 1) + "Icons").GetComponent<LevelSelectionPerfectIcons>();
			icons.ShowFriendsOnThisLevel(friends);
			shown[level] = icons.GetComponentsInChildren<GameCenterSinglePlayerPhoto>().Length;
			Assert.All(icons.GetComponentsInChildren<GameCenterSinglePlayerPhoto>(), p => Assert.NotNull(p.m_UITexture.mainTexture));
		}
		// At most two a level, five in all.
		Assert.Equal(new[] { 2, 2, 1 }, shown);
	}

	[Fact]
	public void G4_ScoreScreenHidesTheChallengeButton()
	{
		// The score screen takes the Google Play path, which hides the challenge button (and the async
		// Game Center manager that lists the friends to challenge is switched off by the code).
		PlayToScoreScreen();
		Assert.False(Find("ChallengeFriendsParent/ChallengeFriendsButton").activeInHierarchy);
	}

	[Fact]
	public void G7_ShareOnFacebookAndTwitter()
	{
		// Each share logs in, posts the screenshot and shows it done: the spinner goes on the result event.
		ScoreScreenManager score = PlayToScoreScreen();
		EngineHost.Click(Find("FacebookButton"));
		Assert.True(score.m_FacebookLoadingParent.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !score.m_FacebookLoadingParent.activeSelf, 30));
		Assert.True(score.m_FacebookCompleteParent.activeSelf);
		Assert.False(score.m_FacebookButtonParent.activeSelf);

		EngineHost.Click(Find("TwitterButton"));
		Assert.True(score.m_TwitterLoadingParent.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !score.m_TwitterLoadingParent.activeSelf, 30));
		Assert.True(score.m_TwitterCompleteParent.activeSelf);
		Assert.False(score.m_TwitterButtonParent.activeSelf);
	}

	[Fact]
	public void G5_GameCenterMatchmaker()
	{
		OpenMainMenu();
		GameCenterBinding.authenticateLocalPlayer();
		EngineHost.Click(Find("MultiplayerButton"));
		EngineHost.Step();

		// A match is found, but the async Game Center manager that loads it is switched off by the code: the menu stays.
		EngineHost.Click(Find("MultiplayerGamesButton"));
		EngineHost.RunFrames(2);
		Assert.True(Logged("Opening game center GUI!"));
		Assert.Equal(Constants.SCENE_MAIN_MENU, Application.loadedLevelName);

		// Cancelled: the popup goes. Failed: loading is hidden.
		PopupMessageManager.ShowPopup("Waiting", false);
		GameCenterTurnBasedBinding.m_MatchmakerChoice = GameCenterTurnBasedBinding.MatchmakerChoice.Cancel;
		EngineHost.Click(Find("MultiplayerGamesButton"));
		Assert.True(PopupMessageManager.IsPopupVisible());
		EngineHost.Step();
		Assert.False(PopupMessageManager.IsPopupVisible());
		GameCenterTurnBasedBinding.m_MatchmakerChoice = GameCenterTurnBasedBinding.MatchmakerChoice.Fail;
		EngineHost.Click(Find("MultiplayerGamesButton"));
		EngineHost.Step();
		Assert.True(Logged("Find match with GameCenter failed"));
	}

	[Fact]
	public void G6_GoogleGamesSignInScoresAndAchievements()
	{
		OpenMainMenu();
		UISprite button = Find("GoogleGamesButton/Sprite").GetComponent<UISprite>();
		UILabel name = Find("GoogleGamesName").GetComponent<UILabel>();
		Assert.Equal(Color.grey, button.color);
		Assert.Equal("Player", name.text);

		// The button signs in; its colour and the name follow on the next frame.
		EngineHost.Click(Find("GoogleGamesButton"));
		EngineHost.Step();
		Assert.Equal(Color.white, button.color);
		Assert.Equal(GoogleGamesBinding.LOCAL_PLAYER_NAME, name.text);

		// Signed in, the level's high score goes to its board; played again, the score screen lists it with this score.
		PlayToScoreScreen();
		Assert.True(Logged("DoSubmitScore(gpg.level1, 2220)"));
		foreach (string path in new[] { "ReplayButton", "SpawnButton", "FinishButton" })
			Click(path);
		ScoreScreenManager score = Find("ScoreScreen").GetComponent<ScoreScreenManager>();
		Assert.False(score.m_NotSignedInToGameCenterParent.activeSelf);
		SingleLevelGameCenterPlayerDetails[] rows = score.m_DragPanelGrid.GetComponentsInChildren<SingleLevelGameCenterPlayerDetails>();
		Assert.Equal(2, rows.Length);
		Assert.Equal(GoogleGamesBinding.LOCAL_PLAYER_NAME, rows[0].m_NameLabel.text);
		Assert.Equal("2,220", rows[0].m_ScoreLabel.text);

		// A level-up unlocks the experience level's Google Play achievement.
		ExperienceManager.CurrentExperience = 150;
		Assert.True(Logged("DoUnlockAchievement(gpg.experience.level2)"));
	}

	[Fact]
	public void G6_SignedOutScoreScreenAsksToSignIn()
	{
		// Signed out, a new high score stays on the device and the score screen offers the sign-in.
		ScoreScreenManager score = PlayToScoreScreen();
		Assert.False(Logged("DoSubmitScore"));
		Assert.True(score.m_NotSignedInToGameCenterParent.activeSelf);
		Click("SignInToGPGButton");
		Assert.True(GoogleGamesBinding.GetIsSignedIn());
	}

	[Fact]
	public void G8_AdsVideoWebPagesAnalytics()
	{
		OpenMainMenu();
		Assert.True(Logged("OpenClikManager.Request(INTERSTITIAL)"));
		Assert.True(Logged("GA page view: /MainMenu"));
		// No ad is ever ready, so none is shown.
		EngineHost.RunFrames(2);
		Assert.False(Logged("OpenClikManager.Show"));

		// The menu's camera hands each frame it renders to the video capture.
		int frames = Kamcord.m_FramesCaptured;
		EngineHost.Step();
		Assert.Equal(frames + 1, Kamcord.m_FramesCaptured);

		EngineHost.Click(Find("HelpButton"));
		Assert.True(Logged("EtceteraAndroid.showWebView(http://www.example.com/help)"));
		EngineHost.Click(Find("ReviewButton"));
		Assert.Contains("market://details?id=com.example.game", EngineHost.OpenedUrls);

		// Leaving the menu hides its ad, and the level's HUD hides the score screen's ad while the level is played.
		int hides = EngineHost.Log.FindAll(l => l.Contains("OpenClikManager.Hide")).Count;
		EngineHost.LoadScene(GameplayScenes.LEVEL_SCENE);
		Assert.Equal(hides + 2, EngineHost.Log.FindAll(l => l.Contains("OpenClikManager.Hide")).Count);
	}
}

// The store: GFInventory (src) against the stand-in inventory web API (stubs/Server) in this process, and the hosting page for credit orders.
public class ServicesStoreTests : IDisposable
{
	GFInventory m_Inventory;

	public ServicesStoreTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		StandInServer.Start(-1, 0);
		ServicesScenes.m_InventoryURL = "http://127.0.0.1:" + StandInServer.HttpPort + "/";
		ServicesScenes.Register();
		EngineHost.LoadScene(ServicesScenes.SCENE_STORE);
		m_Inventory = GFInventory.instance;
		WaitFor(() => m_Inventory.initialised);
	}

	public void Dispose()
	{
		StandInServer.Stop();
	}

	static void WaitFor(Func<bool> a_Condition)
	{
		System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
		while (!a_Condition())
		{
			Assert.True(watch.ElapsedMilliseconds < 5000, "no answer");
			EngineHost.Step();
		}
	}

	static InventoryServer.Account ServerAccount
	{
		get { return StandInServer.Inventory.Accounts[string.Empty]; }
	}

	GFInventoryCall Complete(GFInventoryCall a_Call)
	{
		Assert.NotNull(a_Call);
		WaitFor(() => a_Call.completed);
		return a_Call;
	}

	[Fact]
	public void G9_StoreLoadAndCoins()
	{
		Assert.Equal(StandInServer.Inventory.Products.Count, m_Inventory.products.Count);
		GFProduct honey = m_Inventory.products.Find(p => p.name == "Honey Pot");
		Assert.Equal(100, honey.gamecoins);
		Assert.Equal(0, m_Inventory.gamecoins);

		// Award and buy with TestInventory's buttons, then use: client and server agree after each.
		Assert.True(EngineHost.ClickGUI("Do something awesome for 100 Gold"));
		WaitFor(() => ServerAccount.Coins == 100);
		Assert.True(EngineHost.ClickGUI("100 GOLD"));
		WaitFor(() => ServerAccount.Items.ContainsKey(honey.id));
		Assert.Equal(0, m_Inventory.gamecoins);
		Assert.Equal(0, ServerAccount.Coins);
		Assert.Equal(1, m_Inventory.GetAmountInInventory(honey));
		Assert.Equal(1, ServerAccount.Items[honey.id]);
		Assert.False(Complete(m_Inventory.UseItem(honey)).error);
		Assert.Equal(0, m_Inventory.GetAmountInInventory(honey));
		Assert.Equal(0, ServerAccount.Items[honey.id]);

		// Not enough gold: no button to buy with, and the award waits ten seconds.
		Assert.False(EngineHost.ClickGUI("100 GOLD"));
		Assert.False(EngineHost.ClickGUI("Do something awesome for 100 Gold"));
		Assert.Null(m_Inventory.BuyItemWithGameCoins(honey));
	}

	[Fact]
	public void G9_BadCoinHashIsRefused()
	{
		m_Inventory.hashSecret = "not the server's secret";
		GFInventoryCall call = Complete(m_Inventory.AwardGameCoins(1000));
		Assert.True(call.error);
		Assert.Equal(0, ServerAccount.Coins);

		// The server's count stands: a refresh takes the local award back.
		bool refreshed = false;
		m_Inventory.StartCoroutine(Refresh(() => refreshed = true));
		WaitFor(() => refreshed);
		Assert.Equal(0, m_Inventory.gamecoins);
	}

	System.Collections.IEnumerator Refresh(Action a_Done)
	{
		yield return m_Inventory.StartCoroutine(m_Inventory.RefreshInventory());
		a_Done();
	}

	[Fact]
	public void G10_BuyWithCreditsUnpaid()
	{
		GFProduct gold = m_Inventory.products.Find(p => p.gamecoins < 0);
		GFProduct honey = m_Inventory.products.Find(p => p.name == "Honey Pot");

		// The page answers unpaid on the next frame: nothing is granted.
		Assert.True(EngineHost.ClickGUI(gold.credits + " CREDITS"));
		Assert.True(EngineHost.ClickGUI(honey.credits + " CREDITS"));
		EngineHost.RunFrames(2);
		Assert.Equal(2, EngineHost.Log.FindAll(l => l.Contains("-> CreditsPurchaseFail")).Count);
		Assert.Equal(0, m_Inventory.gamecoins);
		Assert.Equal(0, m_Inventory.GetAmountInInventory(honey));

		// Only a paid answer grants the pack: here the test plays a page that takes the payment.
		System.Action<string, object[]> paid = (a_Function, a_Args) => m_Inventory.SendMessage("CreditsPurchaseSuccess", a_Args[1]);
		EngineHost.ExternalCallReceived += paid;
		EngineHost.ClickGUI(gold.credits + " CREDITS");
		EngineHost.ExternalCallReceived -= paid;
		EngineHost.RunFrames(2);
		Assert.Equal(-gold.gamecoins, m_Inventory.gamecoins);
	}
}
