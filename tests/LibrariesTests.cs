using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LibrariesTests
{
	public LibrariesTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		EngineHost.FrameStep = 1f / 30f;
	}

	// Stands for the scene object whose handler a script calls by name.
	public class Receiver : MonoBehaviour
	{
		public List<string> m_Calls = new List<string>();

		void OnSlid() { m_Calls.Add("OnSlid"); }
		void OnNextButtonPressed() { m_Calls.Add("OnNextButtonPressed"); }
	}

	// An object whose components get their inspector values before Awake, as a scene's do.
	static GameObject Inactive(string a_Name)
	{
		GameObject go = new GameObject(a_Name);
		go.SetActive(false);
		return go;
	}

	[Fact]
	public void U1_BarGraphFpsAndVersionLabel()
	{
		// The bar shows the value's place in its range, clamped, with "value/max" when detailed.
		GameObject bar = Inactive("PowerBar");
		scrGui_BarGraph graph = bar.AddComponent<scrGui_BarGraph>();
		graph.guiBar = new GameObject("Slider").AddComponent<UISlider>();
		graph.valueLabel = new GameObject("Value").AddComponent<UILabel>();
		graph.rangeMin = 100f;
		graph.rangeMax = 300f;
		graph.initValue = 150f;
		graph.detailed = true;
		bar.SetActive(true);
		Assert.Equal(0.25f, graph.guiBar.sliderValue);
		graph.CurrValue = 400f;
		Assert.Equal(1f, graph.guiBar.sliderValue);
		Assert.Equal("300/300", graph.valueLabel.text);
		graph.Disable();
		Assert.False(graph.guiBar.gameObject.activeSelf);

		// The FPS readout: real frames a second every half second, white from 30, grey from 10, else magenta.
		new GameObject("TimeKeeper").AddComponent<scrTimeKeeper>().b_autoStart = true;
		GameObject hud = Inactive("FpsHud");
		scrFpsHud fps = hud.AddComponent<scrFpsHud>();
		fps.label = hud.AddComponent<UILabel>();
		hud.SetActive(true);
		try
		{
			float[] steps = { 1f / 60f, 1f / 20f, 1f / 5f };
			string[] texts = { "60.00 FPS", "20.00 FPS", "5.00 FPS" };
			Color[] colours = { Color.white, Color.grey, Color.magenta };
			for (int i = 0; i < steps.Length; i++)
			{
				EngineHost.FrameStep = steps[i];
				EngineHost.RunSeconds(1.6f);
				Assert.Equal(texts[i], fps.label.text);
				Assert.Equal(colours[i], fps.label.color);
			}
		}
		finally
		{
			EngineHost.FrameStep = 1f / 30f;
		}

		// The version label keeps itself across a scene load.
		GameObject version = new GameObject("VersionLabel");
		version.AddComponent<VersionLabel>();
		EngineHost.Step();
		EngineHost.RegisterScene("LibrariesEmptyTest", () => {});
		EngineHost.LoadScene("LibrariesEmptyTest");
		Assert.False(version == null);
		Assert.True(fps == null);
	}

	[Fact]
	public void U2_ButtonStateAndSlideCalls()
	{
		Receiver receiver = new GameObject("Target").AddComponent<Receiver>();
		GameObject button = new GameObject("Button");
		button.AddComponent<BoxCollider>();
		UIButtonState state = button.AddComponent<UIButtonState>();
		CallFunctionOnSlide slide = button.AddComponent<CallFunctionOnSlide>();
		slide.m_Target = receiver.gameObject;
		slide.m_FunctionToCall = "OnSlid";
		EngineHost.Step();

		// Hovered, pressed, released while still over it, then left.
		button.SendMessage("OnHover", true);
		EngineHost.Press(button, true);
		Assert.Equal(ButtonState.ACTIVE, state.m_State);
		EngineHost.Press(button, false);
		Assert.Equal(ButtonState.OVER, state.m_State);
		button.SendMessage("OnHover", false);
		Assert.Equal(ButtonState.NORMAL, state.m_State);

		// A sideways drag of 5 calls the function once; an upward drag first switches it off until the next press.
		EngineHost.Press(button, true);
		for (int i = 0; i < 3; i++)
			button.SendMessage("OnDrag", new Vector2(3f, 0f));
		EngineHost.Press(button, true);
		button.SendMessage("OnDrag", new Vector2(0f, 6f));
		button.SendMessage("OnDrag", new Vector2(6f, 0f));
		Assert.Equal(new[] { "OnSlid" }, receiver.m_Calls);

		// Tutorial steps: one calls its function when shown, one once the camera has panned far enough.
		GameObject step = Inactive("TutorialStep");
		TutorialCallFunctionOnEnable onEnable = step.AddComponent<TutorialCallFunctionOnEnable>();
		onEnable.m_Target = receiver.gameObject;
		onEnable.m_FunctionToCall = "OnNextButtonPressed";
		step.SetActive(true);
		Assert.Equal(2, receiver.m_Calls.Count);

		GameObject cameraObject = Inactive("Main Camera");
		CameraControl control = cameraObject.AddComponent<CameraControl>();
		control.m_Camera = cameraObject.AddComponent<Camera>();
		TutorialCallFunctionCamera panStep = cameraObject.AddComponent<TutorialCallFunctionCamera>();
		panStep.m_CameraControl = control;
		panStep.m_CameraMotion = TutorialCallFunctionCamera.CameraMotion.Pan;
		panStep.m_TargetGameObject = receiver.gameObject;
		panStep.m_FireAfterAmount = 2f;
		cameraObject.SetActive(true);
		for (int i = 0; i < 5; i++)
		{
			cameraObject.transform.position += new Vector3(0.75f, 0f, 0f);
			EngineHost.Step();
		}
		Assert.Equal(new[] { "OnSlid", "OnNextButtonPressed", "OnNextButtonPressed" }, receiver.m_Calls);
	}

	[Fact]
	public void U3_EndOfLevelTweens()
	{
		GameplayScenes.Register();
		EngineHost.LoadScene(GameplayScenes.LEVEL_SCENE);
		EngineHost.Step();
		// Awake stops the tweens at their start: the panel below the screen, its titles clear.
		GameObject panel = EngineHost.Find("GameCompletePanel");
		UILabel title = EngineHost.Find("GameCompletePanel/Failure").GetComponent<UILabel>();
		Assert.Equal(new Vector3(0f, -800f, 0f), panel.transform.localPosition);
		Assert.Equal(0f, title.alpha);

		// After a while of play they play over frames on real time while the game is paused; then Finish and the title show,
		// and the title fades in.
		EngineHost.RunSeconds(30f);
		Time.timeScale = 0f;
		panel.GetComponent<GameCompletePanelManager>().ShowGameCompletePanel();
		EngineHost.RunSeconds(0.25f);
		Assert.InRange(panel.transform.localPosition.y, -500f, -300f);
		Assert.False(EngineHost.Find("FinishButton").activeSelf);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(Vector3.zero, panel.transform.localPosition);
		Assert.True(EngineHost.Find("FinishButton").activeSelf);
		Assert.True(title.gameObject.activeSelf);
		Assert.True(title.alpha < 1f);
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(1f, title.alpha);

		// Played again, the finished tweens call back on the next frame, once.
		int calls = 0;
		EndGameScreenIntro.PlayEndGameTweens(() => calls++);
		EngineHost.RunFrames(3);
		Assert.Equal(1, calls);
	}

	// A save file as JsonFx wrote it loads with its values' own types: whole numbers as int (also where a float
	// was saved whole), fractions as double, int arrays, null strings as the default; broken text throws.
	[Fact]
	public void GameSaveReadsJsonFxTypes()
	{
		SiegecraftTDGameSave.GameSaveString = "{\"saveTimeOADate\":41789.5,\"currWave\":7,\"currLives\":12,\"towerData\":[1,4,2],"
			+ "\"currResources\":[150,5],\"superWeapon\":0.35,\"hasUsedSuperWeapon\":true,\"selectedTowersInt\":[0,2],"
			+ "\"selectedItemsInt\":[],\"lld_Scene\":\"Level1-2\",\"lld_LevelID\":2,\"lld_EasyHealth\":1,\"lld_HardSpeed\":1.25,"
			+ "\"lld_GPGID\":null,\"isHard\":false}";
		SiegecraftTDGameSave save = SiegecraftTDGameSave.LoadGame();
		Assert.Equal(DateTime.FromOADate(41789.5), save.m_GameSaveTime);
		Assert.Equal(7, save.m_CurrentWave);
		Assert.Equal(12, save.m_CurrentLives);
		Assert.Equal(new[] { 1, 4, 2 }, save.m_TowerData);
		Assert.Equal(new[] { 150, 5 }, save.m_CurrentResources);
		Assert.Equal(0.35f, save.m_CurrentSuperWeaponPower);
		Assert.True(save.m_HasUsedSuperPower);
		Assert.Equal(2, save.m_SelectedTowersForLevel.Length);
		Assert.Empty(save.m_SelectedItemsForLevel);
		Assert.Equal("Level1-2", save.m_LevelLoadData.m_SceneToLoad);
		Assert.Equal(2, save.m_LevelLoadData.m_LevelID);
		Assert.Equal(1f, save.m_LevelLoadData.m_EasyModeHealthMultiplier);
		Assert.Equal(1.25f, save.m_LevelLoadData.m_HardModeSpeedMultiplier);
		Assert.Equal(string.Empty, save.m_LevelLoadData.m_GooglePlayGamesLeaderboardID);
		Assert.False(save.m_IsLevelHard);

		SiegecraftTDGameSave.GameSaveString = "{\"currWave\":";
		Assert.ThrowsAny<Exception>(() => SiegecraftTDGameSave.LoadGame());
		SiegecraftTDGameSave.ClearGameSave();
	}
}
