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

	[Fact]
	public void G1_GameCenterButtonNameAndPhoto()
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

		// Signed out on the next start, the cached alias shows.
		GameCenterBinding.Reset();
		OpenMainMenu();
		Assert.Equal(GameCenterBinding.LOCAL_PLAYER_ALIAS, Find("GameCenterName").GetComponent<UILabel>().text);

		JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.High;
		GameCenterSinglePlayerPhoto photo = Make.Object<GameCenterSinglePlayerPhoto>("Photo", p => p.m_UITexture = new GameObject("Texture").AddComponent<UITexture>());
		GameCenterBinding.AddPlayer("G:2", "Friend", true);
		GameCenterPlayer friend = new GameCenterPlayer();
		friend.playerId = "G:2";
		friend.hasProfilePhoto = true;
		photo.SetTextureImage(friend);
		Assert.NotNull(photo.m_UITexture.mainTexture);
	}

	[Fact]
	public void G2_ScoreLookupAndSubmission()
	{
		Make.Object<GameCenterScoreRetrievalManager>("ScoreRetrieval");
		GameCenterBinding.authenticateLocalPlayer();
		string me = GameCenterBinding.playerIdentifier();

		bool? submitted = null;
		GameCenterScoreRetrievalManager.ReportGameCenterScore("grp.sctd.jungle.levels", 1234, 7, (r, ok) => submitted = ok);
		System.Collections.Generic.List<GameCenterScore> scores = null;
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer(me, "grp.sctd.jungle.levels", (r, list) => scores = list);
		EngineHost.RunFrames(2);
		Assert.True(submitted);
		Assert.Equal(1234, scores[0].value);
		Assert.Equal(7, scores[0].context);
	}

	[Fact]
	public void G2_SignedOutLookupRetriesThenGivesUp()
	{
		Make.Object<GameCenterScoreRetrievalManager>("ScoreRetrieval");
		GameCenterScoreRetrievalRequest request = null;
		System.Collections.Generic.List<GameCenterScore> scores = new System.Collections.Generic.List<GameCenterScore>();
		GameCenterScoreRetrievalManager.RetrieveGameCenterScoresForPlayer("G:9", "grp.sctd.jungle.levels", (r, list) => { request = r; scores = list; });
		GameCenterScoreSubmissionRequest submission = null;
		bool submitted = true;
		GameCenterScoreRetrievalManager.ReportGameCenterScore("grp.sctd.jungle.levels", 5, 0, (r, ok) => { submission = r; submitted = ok; });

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
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;
		GameCenterBinding.authenticateLocalPlayer();
		for (int i = 0; i < 3; i++)
			GameCenterBinding.AddPlayer("G:" + (10 + i), "Friend" + i, true);
		System.Collections.Generic.List<GameCenterPlayer> friends = null;
		GameCenterManager.playerDataLoaded += p => friends = p;
		GameCenterBinding.retrieveFriends(true, true);
		EngineHost.Step();
		Assert.Equal(3, friends.Count);

		GameObject prefab = EngineHost.NewPrefab("GCPhoto");
		GameCenterSinglePlayerPhoto photoPrefab = prefab.AddComponent<GameCenterSinglePlayerPhoto>();
		photoPrefab.m_UITexture = prefab.AddComponent<UITexture>();
		int[] shown = new int[3];
		for (int level = 0; level < 3; level++)
		{
			LevelSelectionPerfectIcons icons = Make.Object<LevelSelectionPerfectIcons>("Level" + level, l => l.m_GCPhotoPrefab = photoPrefab);
			icons.ShowFriendsOnThisLevel(friends);
			shown[level] = icons.GetComponentsInChildren<GameCenterSinglePlayerPhoto>().Length;
			Assert.All(icons.GetComponentsInChildren<GameCenterSinglePlayerPhoto>(), p => Assert.NotNull(p.m_UITexture.mainTexture));
		}
		// At most two a level, five in all.
		Assert.Equal(new[] { 2, 2, 1 }, shown);
	}

	// The single-player score screen, wired as the level builds it.
	static ScoreScreenManager ScoreScreen()
	{
		GameObject go = new GameObject("ScoreScreen");
		go.SetActive(false);
		ScoreScreenManager score = go.AddComponent<ScoreScreenManager>();
		GameplayScenes.Fill(score);
		go.SetActive(true);
		return score;
	}

	[Fact]
	public void G4_ChallengeFriendsFromTheScoreScreen()
	{
		ScoreScreenManager score = ScoreScreen();
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData();
		LevelSelectScreenManager.m_LevelToLoad.m_GameCenterLeaderboardID = "grp.sctd.jungle.levels";
		score.SendMessage("DoChallengeFriends");
		// The friends list is the async Game Center manager's, which the code switches off: no friends to show.
		Assert.True(score.m_ChallengeFriendsChooser.m_Root.activeSelf);
		Assert.True(score.m_ChallengeFriendsChooser.m_NoFriendsToChallengeParent.activeSelf);
	}

	[Fact]
	public void G7_ShareOnFacebookAndTwitter()
	{
		// Each share logs in, posts the screenshot and shows it done: the spinner goes on the result event.
		ScoreScreenManager score = ScoreScreen();
		score.SendMessage("ShareOnFacebook");
		Assert.True(score.m_FacebookLoadingParent.activeSelf);
		Assert.True(EngineHost.RunUntil(() => !score.m_FacebookLoadingParent.activeSelf, 30));
		Assert.True(score.m_FacebookCompleteParent.activeSelf);
		Assert.False(score.m_FacebookButtonParent.activeSelf);

		score.SendMessage("ShareOnTwitter");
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

		// Signed out: a new high score stays on the device; the score screen asks to sign in.
		LevelLoadData level = new LevelLoadData();
		level.m_GooglePlayGamesLeaderboardID = "gpg.board.jungle";
		LevelSelectScreenManager.m_LevelToLoad = level;
		level.LevelHighScore = 500;
		Assert.False(Logged("DoSubmitScore"));
		ScoreScreenManager score = ScoreScreen();
		score.SendMessage("ShowFriendsOnThisLevel");
		Assert.True(score.m_NotSignedInToGameCenterParent.activeSelf);

		// The button signs in; its colour and the name follow on the next frame.
		EngineHost.Click(Find("GoogleGamesButton"));
		EngineHost.Step();
		Assert.Equal(Color.white, button.color);
		Assert.Equal(GoogleGamesBinding.LOCAL_PLAYER_NAME, name.text);

		// Signed in: the next high score is submitted and comes back on the score screen's board.
		level.LevelHighScore = 800;
		score.SendMessage("ShowFriendsOnThisLevel");
		Assert.False(score.m_NotSignedInToGameCenterParent.activeSelf);
		EngineHost.Step();
		SingleLevelGameCenterPlayerDetails[] rows = score.m_DragPanelGrid.GetComponentsInChildren<SingleLevelGameCenterPlayerDetails>();
		Assert.Equal(2, rows.Length);
		Assert.Equal(GoogleGamesBinding.LOCAL_PLAYER_NAME, rows[0].m_NameLabel.text);
		Assert.Equal("800", rows[0].m_ScoreLabel.text);

		// A level-up unlocks its Google Play achievement, which the signed-in button then shows.
		LevelUnlockables unlock = new LevelUnlockables();
		unlock.m_ExperienceNeededToUnlock = 100;
		unlock.m_UnlockedTowers = new SiegecraftTowerType[0];
		unlock.m_UnlockedItems = new ItemType[0];
		unlock.m_GooglePlayGameServicesAchievementToUnlock = "gpg.level2";
		Make.Object<ExperienceManager>("ExperienceManager", e => { e.m_LevelUnlockables = new[] { unlock }; e.m_AlwaysUnlockedTowers = new SiegecraftTowerType[0]; e.m_AlwaysUnlockedItems = new ItemType[0]; });
		ExperienceManager.CurrentExperience = 150;
		EngineHost.Click(Find("GoogleGamesButton"));
		Assert.True(Logged("DoShowAllAchievements: unlocked [gpg.level2]"));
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

		// An overlay hides the ad while it is up.
		GameObject overlay = new GameObject("Overlay");
		overlay.SetActive(false);
		overlay.AddComponent<HideOpenClikOnEnable>();
		int hides = EngineHost.Log.FindAll(l => l.Contains("OpenClikManager.Hide")).Count;
		overlay.SetActive(true);
		Assert.Equal(hides + 1, EngineHost.Log.FindAll(l => l.Contains("OpenClikManager.Hide")).Count);

		EngineHost.Click(Find("HelpButton"));
		Assert.True(Logged("EtceteraAndroid.showWebView(http://www.example.com/help)"));
		EngineHost.Click(Find("ReviewButton"));
		Assert.Contains("market://details?id=com.example.game", EngineHost.OpenedUrls);

		int frames = Kamcord.m_FramesCaptured;
		Find("Camera").SendMessage("OnPreRender");
		Assert.Equal(frames + 1, Kamcord.m_FramesCaptured);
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

		// Award, buy and use, as TestInventory's buttons do: client and server agree after each.
		Assert.False(Complete(m_Inventory.AwardGameCoins(250)).error);
		Assert.Equal(250, ServerAccount.Coins);
		Assert.False(Complete(m_Inventory.BuyItemWithGameCoins(honey)).error);
		Assert.Equal(150, m_Inventory.gamecoins);
		Assert.Equal(150, ServerAccount.Coins);
		Assert.Equal(1, m_Inventory.GetAmountInInventory(honey));
		Assert.False(Complete(m_Inventory.UseItem(honey)).error);
		Assert.Equal(0, m_Inventory.GetAmountInInventory(honey));
		Assert.Equal(0, ServerAccount.Items[honey.id]);

		// Not enough coins: no call at all.
		Assert.Null(m_Inventory.BuyItemWithGameCoins(honey, 2));

		// The debug GUI draws over the loaded store without error.
		m_Inventory.GetComponent<TestInventory>().OnGUI();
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
		m_Inventory.BuyItemWithCredits(gold);
		m_Inventory.BuyItemWithCredits(honey);
		EngineHost.RunFrames(2);
		Assert.Equal(2, EngineHost.Log.FindAll(l => l.Contains("-> CreditsPurchaseFail")).Count);
		Assert.Equal(0, m_Inventory.gamecoins);
		Assert.Equal(0, m_Inventory.GetAmountInInventory(honey));

		// Only a paid answer grants the pack: here the test plays a page that takes the payment.
		System.Action<string, object[]> paid = (a_Function, a_Args) => m_Inventory.SendMessage("CreditsPurchaseSuccess", a_Args[1]);
		EngineHost.ExternalCallReceived += paid;
		m_Inventory.BuyItemWithCredits(gold);
		EngineHost.ExternalCallReceived -= paid;
		EngineHost.RunFrames(2);
		Assert.Equal(-gold.gamecoins, m_Inventory.gamecoins);
	}
}
