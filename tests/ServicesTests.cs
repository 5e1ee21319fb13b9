using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ServicesTests
{
	const string MENU_SERVICES = "scMenuServices";

	public ServicesTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		// The service stand-ins are a fresh device; handlers left by earlier worlds are dropped.
		GameCenterBinding.Reset();
		GameCenterTurnBasedBinding.Reset();
		foreach (Type t in new[] { typeof(GameCenterManager), typeof(GameCenterTurnBasedManager), typeof(GoogleGamesManager), typeof(FacebookManager), typeof(TwitterAndroidManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public))
				f.SetValue(null, null);
		ServicesScenes.Register();
		EngineHost.RegisterScene(MENU_SERVICES, () => ServicesScenes.BuildMainMenuServices(new GameObject("MenuServices")));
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

	static void LoadMenuServices()
	{
		EngineHost.LoadScene(MENU_SERVICES);
		EngineHost.RunFrames(2);
	}

	[Fact]
	public void G1_GameCenterButtonNameAndPhoto()
	{
		LoadMenuServices();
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
		LoadMenuServices();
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
	public void G6_GoogleGamesButtonNameAndAchievements()
	{
		LoadMenuServices();
		UISprite button = Find("GoogleGamesButton/Sprite").GetComponent<UISprite>();
		Assert.Equal("Player", Find("GoogleGamesName").GetComponent<UILabel>().text);

		// Sign-in fails (the stand-in stays signed out): still grey, no achievements view.
		bool failed = false;
		GoogleGamesManager.OnSignInFailed += () => failed = true;
		EngineHost.Click(Find("GoogleGamesButton"));
		EngineHost.Step();
		Assert.True(failed);
		Assert.Equal(Color.grey, button.color);
		Assert.False(Logged("DoShowAllAchievements"));

		// A level-up unlocks its Google Play achievement.
		LevelUnlockables unlock = new LevelUnlockables();
		unlock.m_ExperienceNeededToUnlock = 100;
		unlock.m_UnlockedTowers = new SiegecraftTowerType[0];
		unlock.m_UnlockedItems = new ItemType[0];
		unlock.m_GooglePlayGameServicesAchievementToUnlock = "gpg.level2";
		Make.Object<ExperienceManager>("ExperienceManager", e => { e.m_LevelUnlockables = new[] { unlock }; e.m_AlwaysUnlockedTowers = new SiegecraftTowerType[0]; e.m_AlwaysUnlockedItems = new ItemType[0]; });
		ExperienceManager.CurrentExperience = 150;
		Assert.True(Logged("GoogleGamesBinding.DoUnlockAchievement(gpg.level2)"));
	}

	[Fact]
	public void G8_AdsVideoWebPagesAnalytics()
	{
		LoadMenuServices();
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
