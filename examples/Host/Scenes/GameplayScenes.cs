// The single-player campaign's scenes: a tower-defence level, and the level-select, tower-select and item-select screens of the main menu.
using UnityEngine;
using static SceneParts;

public static class GameplayScenes
{
	public const string LEVEL_SCENE = "Level1-1";

	public static readonly string[] LEVEL_SCENES = { "Level1-1", "Level1-2", "Level1-3" };

	public static void Register()
	{
		foreach (string level in LEVEL_SCENES)
			EngineHost.RegisterScene(level, BuildLevel);
	}

	// The campaign screens of the main menu, for the menu scene's builder to hook up.
	public class MenuParts
	{
		public GameObject m_LevelSelectParent;
		public TowerSelectScreenManager m_TowerSelectScreenManager;
		public ItemSelectScreenManager m_ItemSelectScreenManager;
		public SettingsScreenManager m_SettingsScreenManager;
	}

	static TowerStat Stat(int a_Gold, int a_Mana, float a_Damage, float a_Range, float a_Cooldown)
	{
		TowerStat stat = UnitTower.NewStat();
		stat.costs = new int[] { a_Gold, a_Mana };
		stat.damage = a_Damage;
		stat.range = a_Range;
		stat.cooldown = a_Cooldown;
		stat.buildDuration = 0.5f;
		stat.slow.slowFactor = 0;
		stat.dot.duration = 0;
		return stat;
	}

	public static UnitTower TowerPrefab(string a_Name, SiegecraftTowerType a_Type, _TowerType a_ToolkitType, TowerStat a_Stat)
	{
		GameObject go = EngineHost.NewPrefab(a_Name);
		UnitTower tower = go.AddComponent<UnitTower>();
		tower.UnitName = a_Name;
		tower.m_SiegecraftTowerType = a_Type;
		tower.type = a_ToolkitType;
		tower.m_IconImageName = a_Name + "Icon";
		tower.m_ModelIconImageName = a_Name + "Model";
		tower.baseStat = a_Stat;
		tower.upgradeStat = new TowerStat[] { Stat(a_Stat.costs[0], 0, a_Stat.damage * 2, a_Stat.range, a_Stat.cooldown), Stat(a_Stat.costs[0] * 2, 0, a_Stat.damage * 3, a_Stat.range, a_Stat.cooldown) };
		return tower;
	}

	// The campaign's tower prefabs, as the tower prefab manager in each scene holds them.
	public static UnitTower[] TowerPrefabs()
	{
		UnitTower ballista = TowerPrefab("Ballista", SiegecraftTowerType.Ballista, _TowerType.TurretTower, Stat(50, 0, 4, 12, 0.5f));
		UnitTower crossbow = TowerPrefab("Crossbow", SiegecraftTowerType.Crossbow, _TowerType.TurretTower, Stat(30, 0, 2, 10, 0.3f));
		UnitTower catapult = TowerPrefab("Catapult", SiegecraftTowerType.Catapult, _TowerType.AOETower, Stat(80, 0, 6, 14, 1.5f));
		catapult.baseStat.aoeRadius = 3;
		UnitTower mystic = TowerPrefab("Mystic", SiegecraftTowerType.Mystic, _TowerType.TurretTower, Stat(70, 0, 3, 12, 0.6f));
		GameObject bolt = EngineHost.NewPrefab("TeslaBolt");
		bolt.AddComponent<TeslaShootObject>();
		mystic.baseStat.shootObject = bolt.transform;
		UnitTower oil = TowerPrefab("PotOfOil", SiegecraftTowerType.PotOfOil, _TowerType.TurretTower, Stat(40, 0, 1, 8, 0.5f));
		oil.baseStat.slow.slowFactor = 0.5f;
		UnitTower wall = TowerPrefab("Wall", SiegecraftTowerType.Wall, _TowerType.Wall, Stat(10, 5, 0, 0, 1));
		return new UnitTower[] { wall, oil, crossbow, ballista, catapult, mystic };
	}

	public static GameObject CreepPrefab(string a_Name, float a_HP, float a_Speed)
	{
		GameObject go = EngineHost.NewPrefab(a_Name);
		UnitCreep creep = go.AddComponent<UnitCreep>();
		creep.UnitName = a_Name;
		creep.fullHP = creep.HP = a_HP;
		creep.moveSpeed = a_Speed;
		creep.value = new int[] { 5, 0 };
		return go;
	}

	public static void BuildLevel()
	{
		GameObject cameraObject = Obj("Main Camera", null);
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
		if (scrTimeKeeper.Instance == null)
		{
			scrTimeKeeper timeKeeper = Add<scrTimeKeeper>("TimeKeeper", null);
			timeKeeper.b_autoStart = true;
			timeKeeper.cameraToShake = camera;
		}
		cameraObject.transform.position = new Vector3(0, 30, -30);
		cameraObject.transform.rotation = Quaternion.Euler(45, 0, 0);
		CameraControl cameraControl = cameraObject.AddComponent<CameraControl>();
		scrOrbitCameraTouchController orbit = cameraObject.AddComponent<scrOrbitCameraTouchController>();
		orbit.gameCamera = camera;
		orbit.target = Obj("CameraTarget", null).transform;
		cameraControl.m_Camera = camera;
		Transform iso = Obj("IsometricPreset", null).transform;
		iso.position = new Vector3(0, 30, -30);
		iso.rotation = Quaternion.Euler(45, 0, 0);
		Transform top = Obj("TopDownPreset", null).transform;
		top.position = new Vector3(0, 50, 0);
		top.rotation = Quaternion.Euler(90, 0, 0);
		cameraControl.m_IsometricPreset = iso;
		cameraControl.m_TopDownPreset = top;

		// The path: in at the gate on the left, out at the castle on the right.
		PathTD path = Add<PathTD>("Path", null);
		path.gameObject.AddComponent<PathIndicator>();
		path.waypoints = new Transform[3];
		for (int i = 0; i < 3; i++)
		{
			path.waypoints[i] = Obj("Waypoint" + i, path.gameObject).transform;
			path.waypoints[i].position = new Vector3(-20 + i * 20, 0, 5);
		}

		Platform platform = Add<Platform>("Platform", null);
		platform.transform.position = new Vector3(0, 0, 0);
		platform.columns = 4;
		platform.rows = 2;
		platform.gridSize = 2;

		UnitTower[] towers = TowerPrefabs();
		GameObject creep = CreepPrefab("Lizard", 10, 6);

		GameObject game = Obj("GameControl", null);
		game.AddComponent<TowerPrefabManager>().m_TowerPrefabs = towers;
		GameControl gameControl = game.AddComponent<GameControl>();
		gameControl.playerLife = 10;
		gameControl.startingResources = new int[] { 200, 20 };
		SpawnManager spawnManager = game.AddComponent<SpawnManager>();
		spawnManager.defaultPath = path;
		spawnManager.spawnMode = _SpawnMode.WaveCleared;
		spawnManager.timeBetweenWaves = 2;
		spawnManager.waves = new Wave[3];
		for (int i = 0; i < 3; i++)
		{
			SubWave sub = new SubWave { unit = creep, count = 3 + i, interval = 1, delay = 0.5f };
			spawnManager.waves[i] = new Wave { subWaves = new SubWave[] { sub }, resourceGain = new int[] { 20, 0 } };
		}
		BuildManager buildManager = game.AddComponent<BuildManager>();
		buildManager.towers = new UnitTower[] { towers[3], towers[2] };
		buildManager.platforms = new Platform[] { platform };
		buildManager.m_Indicator = Obj("BuildIndicator", null);

		GameObject arrow = Obj("PathArrow", null);
		gameControl.m_ArrowPointer3D = arrow.AddComponent<ArrowPointer3D>();
		gameControl.m_ArrowPointer3D.m_RotaterTransform = Obj("Rotater", arrow).transform;

		GameObject gate = Obj("Gate", null);
		GateDestroyer gateDestroyer = gate.AddComponent<GateDestroyer>();
		gateDestroyer.m_DoorFull = Obj("DoorFull", gate);
		gateDestroyer.m_DoorBroken = Obj("DoorBroken", gate);
		gateDestroyer.m_DoorBrokenBits = new GameObject[] { Obj("Bit0", gate), Obj("Bit1", gate) };

		TeslaLightningManager lightning = Add<TeslaLightningManager>("TeslaLightningManager", null);
		lightning.m_LightningPieces = new GameObject[] { EngineHost.NewPrefab("LightningPiece0"), EngineHost.NewPrefab("LightningPiece1") };
		lightning.m_LightningLength = 5;

		Add<AndroidBackButtonManager>("AndroidBackButtonManager", null);
		Add<HideLoadingScreen>("HideLoadingScreen", null);
		game.AddComponent<StatTracker>();
		VoiceOverManager voice = Add<VoiceOverManager>("VoiceOver", null);
		voice.gameObject.AddComponent<AudioSource>();
		voice.m_Victory = new AudioClip[] { new AudioClip() };
		voice.m_Defeat = new AudioClip[] { new AudioClip() };
		voice.m_LifeLost = new AudioClip[] { new AudioClip() };
		voice.m_Ambient = new AudioClip[] { new AudioClip() };
		scrAudioMute sounds = Add<scrAudioMute>("LevelSounds", null);
		sounds.sources = new AudioSource[] { sounds.gameObject.AddComponent<AudioSource>(), sounds.gameObject.AddComponent<AudioSource>() };
		sounds.clips = new AudioClip[] { new AudioClip(), new AudioClip() };
		sounds.volumes = new float[] { 1f, 0.5f };
		sounds.alwaysPlayRandom = true;
		scrQualitySelector quality = Add<scrQualitySelector>("QualitySelector", null);
		quality.low = QualityLevel.Simple;
		quality.medium = QualityLevel.Good;
		quality.high = QualityLevel.Beautiful;
		quality.ultra = QualityLevel.Fantastic;
		AddCampaignManagers(null);

		BuildHUD(cameraControl, gameControl);
		BuildEndOfGame();
	}

	// Sets every unset reference of a component to a child object holding what the field asks for.
	public static void Fill(Component a_Component)
	{
		foreach (System.Reflection.FieldInfo field in a_Component.GetType().GetFields())
		{
			if (field.GetValue(a_Component) as Object != null || field.FieldType.IsValueType || field.FieldType == typeof(string))
				continue;
			if (field.FieldType.IsArray)
			{
				if (field.GetValue(a_Component) == null)
					field.SetValue(a_Component, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
				continue;
			}
			GameObject child = Obj(field.Name.Replace("m_", ""), a_Component.gameObject);
			if (field.FieldType == typeof(GameObject))
				field.SetValue(a_Component, child);
			else if (field.FieldType == typeof(Transform))
				field.SetValue(a_Component, child.transform);
			else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
			{
				if (field.FieldType == typeof(I18nUILabelPrefixSuffix))
					child.AddComponent<UILabel>();
				Component added = child.AddComponent(field.FieldType);
				field.SetValue(a_Component, added);
				if (added is MonoBehaviour && !field.FieldType.Name.StartsWith("UI") && !field.FieldType.Name.StartsWith("I18n"))
					Fill(added);
			}
		}
	}

	// The game-over panel with its Finish button, and the score screen behind it.
	static void BuildEndOfGame()
	{
		GameObject root = Obj("EndOfGame", null);
		EndGameScreenIntro intro = Add<EndGameScreenIntro>("EndGameScreenIntro", root);
		ScoreScreenManager score = Add<ScoreScreenManager>("ScoreScreen", root);
		score.m_PlayerToClone = Add<SingleLevelGameCenterPlayerDetails>("PlayerRow", score.gameObject);
		Fill(score.m_PlayerToClone);
		Fill(score);
		Button("ContinueButton", score.m_ContinueButtonParent, score.gameObject, "ContinueOnClick");
		Button("ReplayButton", score.m_ReplayButtonParent, score.gameObject, "ReplayOnClick");
		Button("SignInToGameCenterButton", score.m_NotSignedInToGameCenterParent, score.gameObject, "SignInToGameCenter");
		Button("SignInToGPGButton", score.m_NotSignedInToGameCenterParent, score.gameObject, "SignInToGPG");
		Button("FacebookButton", score.m_FacebookButtonParent, score.gameObject, "ShareOnFacebook");
		Button("TwitterButton", score.m_TwitterButtonParent, score.gameObject, "ShareOnTwitter");
		Button("ChallengeFriendsButton", score.m_ChallengeFriendsParent, score.gameObject, "DoChallengeFriends");
		Button("CycleScoreButton", score.m_ScoreParent, score.gameObject, "OnCycleScoreClicked");
		// The ad shows with the score screen; the HUD's HideOpenClikOnEnable hides it while the level is played.
		score.m_Root.AddComponent<ShowOpenClikOnEnable>();
		GameCompletePanelManager panel = Add<GameCompletePanelManager>("GameCompletePanel", root);
		panel.m_FinishedButtonParent = Button("FinishButton", panel.gameObject, panel.gameObject, "FinishOnClick");
		panel.m_VictoryParent = Obj("Victory", panel.gameObject);
		panel.m_FailureParent = Obj("Failure", panel.gameObject);
		panel.m_ScoreScreenManager = score;
		// The panel slides up from below the screen, then its Victory or Failure title fades in.
		TweenPosition slide = panel.gameObject.AddComponent<TweenPosition>();
		slide.from = new Vector3(0, -800, 0);
		slide.to = Vector3.zero;
		slide.duration = 0.5f;
		intro.m_EndGameTweens = new UITweener[] { slide, TitleFade(panel.m_VictoryParent), TitleFade(panel.m_FailureParent) };
	}

	static TweenAlpha TitleFade(GameObject a_Title)
	{
		a_Title.AddComponent<UILabel>();
		TweenAlpha fade = a_Title.AddComponent<TweenAlpha>();
		fade.from = 0;
		fade.duration = 0.5f;
		return fade;
	}

	static void BuildHUD(CameraControl a_CameraControl, GameControl a_GameControl)
	{
		GameObject root = Obj("UI Root", null);
		GameObject hud = Obj("HUD", root);
		UInGUI gui = hud.AddComponent<UInGUI>();
		hud.AddComponent<HideOpenClikOnEnable>();
		gui.m_GUIBlocker = Obj("GUIBlocker", hud);
		gui.m_InGameMenu = Obj("InGameMenu", hud);
		gui.m_ShowEmptyBuildButtons = false;
		gui.m_BuildButtons = new ButtonTowerTemplate[4];
		for (int i = 0; i < gui.m_BuildButtons.Length; i++)
		{
			GameObject button = Button("BuildButton" + i, hud, hud, "OnBuildButton");
			ButtonTowerTemplate template = button.AddComponent<ButtonTowerTemplate>();
			template.m_Icon = Add<UISlicedSprite>("Icon", button);
			template.m_Background = Add<UISprite>("Background", button);
			template.m_Label = Add<UILabel>("Label", button);
			template.m_ImageButton = button.AddComponent<UIImageButton>();
			template.m_ImageButton.target = template.m_Background;
			gui.m_BuildButtons[i] = template;
		}
		Button("SpawnButton", hud, hud, "OnSpawnButton");
		gui.m_UpgradeButton = Button("UpgradeButton", hud, hud, "OnUpgradeButton");
		GameObject popup = Obj("WavePopup", hud);
		popup.AddComponent<UILabel>();
		a_GameControl.m_WaveNumberPopup = popup.AddComponent<WaveNumberPopup>();
		a_GameControl.m_WaveNumberPopup.m_WaveNumberLabel = popup.AddComponent<I18nUILabelPrefixSuffix>();
		popup.SetActive(false);

		GameObject superWeapon = Obj("SuperWeapon", hud);
		SuperWeaponManager superWeaponManager = superWeapon.AddComponent<SuperWeaponManager>();
		superWeaponManager.m_ProgressSlider = Add<UISlider>("Progress", superWeapon);
		// Filled by three leaks, or by kills and fewer leaks.
		superWeaponManager.m_ProgressRequired = 20;
		GameObject superButton = Button("SuperWeaponButton", superWeapon, superWeapon, "ActivateSuperWeapon");
		superWeaponManager.m_ButtonColors = new UIButtonColor[] { superButton.AddComponent<UIButtonColor>() };

		// The first-level tutorial: tower picking locked while the build buttons are explained,
		// the Ballista button highlighted, then a camera turn.
		TutorialFadeOutButtonsManager fader = hud.AddComponent<TutorialFadeOutButtonsManager>();
		fader.m_ButtonsToFade = new ButtonToFade[gui.m_BuildButtons.Length];
		for (int i = 0; i < gui.m_BuildButtons.Length; i++)
		{
			ButtonToFade fade = gui.m_BuildButtons[i].gameObject.AddComponent<ButtonToFade>();
			fade.m_UIButton = gui.m_BuildButtons[i].gameObject.AddComponent<UIButton>();
			fader.m_ButtonsToFade[i] = fade;
		}
		GameObject tutorial = Obj("Tutorial", root);
		SinglePlayerTutorialManager tutorialManager = tutorial.AddComponent<SinglePlayerTutorialManager>();
		GameObject stage0 = Obj("TutorialStage0", tutorial);
		stage0.AddComponent<TutorialInstructionSteps>();
		GameObject step0 = Obj("Step0", stage0);
		step0.AddComponent<TutorialEnableDisableTowerSelection>().m_EnableTowerSelection = false;
		TutorialFadeOutButtons fadeOut = step0.AddComponent<TutorialFadeOutButtons>();
		fadeOut.m_Manager = fader;
		fadeOut.m_FadeOut = true;
		fadeOut.m_ButtonsToAffect = new UIButton[] { fader.m_ButtonsToFade[2].m_UIButton, fader.m_ButtonsToFade[3].m_UIButton };
		Button("TutorialNext0", step0, stage0, "OnNextButtonPressed");
		GameObject step1 = Obj("Step1", stage0);
		step1.AddComponent<TutorialEnableDisableTowerSelection>().m_EnableTowerSelection = true;
		TutorialFadeOutButtons fadeIn = step1.AddComponent<TutorialFadeOutButtons>();
		fadeIn.m_Manager = fader;
		fadeIn.m_ButtonsToAffect = new UIButton[] { fader.m_ButtonsToFade[2].m_UIButton };
		TutorialEnableForTowerPosition highlight = step1.AddComponent<TutorialEnableForTowerPosition>();
		highlight.m_TowerPositions = new GameObject[gui.m_BuildButtons.Length];
		for (int i = 0; i < highlight.m_TowerPositions.Length; i++)
			highlight.m_TowerPositions[i] = Obj("Highlight" + i, step1);
		Button("TutorialNext1", step1, stage0, "OnNextButtonPressed");
		GameObject stage1 = Obj("TutorialStage1", tutorial);
		stage1.AddComponent<TutorialInstructionSteps>();
		TutorialCallFunctionCamera turn = Add<TutorialCallFunctionCamera>("TurnCamera", stage1);
		turn.m_CameraControl = a_CameraControl;
		turn.m_CameraMotion = TutorialCallFunctionCamera.CameraMotion.Rotate;
		turn.m_TargetGameObject = stage1;
		turn.m_FireAfterAmount = 10;
		Button("TutorialSkip", tutorial, tutorial, "OnSkipTutorial");
		tutorialManager.m_TutorialStages = new GameObject[] { stage0, stage1 };
		stage0.SetActive(false);
		stage1.SetActive(false);

		GameObject wallButton = Button("WallButton", hud, hud, "OnBuildButton");
		ButtonWallTemplate wall = wallButton.AddComponent<ButtonWallTemplate>();
		wall.m_Icon = Add<UISlicedSprite>("Icon", wallButton);
		wall.m_Background = Add<UISlicedSprite>("Background", wallButton);
		wall.m_Label = Add<UILabel>("Label", wallButton);
		wall.m_ImageButton = wallButton.AddComponent<UIImageButton>();
		wall.m_ImageButton.target = wall.m_Background;

		GameObject pauseButton = Button("PauseButton", hud, null, null);
		PauseButton pause = pauseButton.AddComponent<PauseButton>();
		pause.m_UINGuiManager = gui;
		pause.m_PlaySprite = Add<UISprite>("Play", pauseButton);
		pause.m_PauseSprite = Add<UISprite>("Pause", pauseButton);

		GameObject menuButton = Button("InGameMenuButton", hud, null, null);
		InGameMenuButton menu = menuButton.AddComponent<InGameMenuButton>();
		menu.m_UINGuiManager = gui;
		menu.m_Widgets = new UIWidget[] { Add<UISprite>("Icon", menuButton) };

		GameObject ffButton = Button("FastForwardButton", hud, null, null);
		FastForwardButton ff = ffButton.AddComponent<FastForwardButton>();
		ff.m_UINGuiManager = gui;
		ff.m_Speedx1 = Add<UISprite>("x1", ffButton);
		ff.m_Speedx2 = Add<UISprite>("x2", ffButton);
		ff.m_Speedx3 = Add<UISprite>("x3", ffButton);
		gui.m_FastForwardButton = ff;

		GameObject resetButton = Button("ResetCameraButton", hud, null, null);
		ResetCameraButton reset = resetButton.AddComponent<ResetCameraButton>();
		reset.m_UINGuiManager = gui;
		reset.m_CameraWidget = Add<UISprite>("Icon", resetButton);

		// The options panel inside the in-game menu.
		InGameOptions options = Add<InGameOptions>("Options", gui.m_InGameMenu);
		options.m_DragNDropParent = Button("DragNDrop", options.gameObject, options.gameObject, "OnDragNDrop");
		options.m_PointNBuildParent = Button("PointNBuild", options.gameObject, options.gameObject, "OnPointNBuild");
		options.m_TowerNPositionParent = Button("TowerNPosition", options.gameObject, options.gameObject, "OnTowerNPosition");
		Button("CameraIso", options.gameObject, options.gameObject, "OnCameraIso");
		Button("CameraTop", options.gameObject, options.gameObject, "OnCameraTop");
		Button("CameraCurrent", options.gameObject, options.gameObject, "OnCameraCurrent");
		GameObject grid = Button("AlwaysShowGrid", options.gameObject, null, null);
		options.m_AlwaysShowGridCheckbox = grid.AddComponent<UICheckbox>();
		options.m_AlwaysShowGridCheckbox.eventReceiver = options.gameObject;
		options.m_AlwaysShowGridCheckbox.functionName = "OnCheckedAlwaysShowGrid";
		Button("ResumeButton", gui.m_InGameMenu, menuButton, "ToggleGamePaused");
	}

	// The experience table and the tower prefabs the menus and the score screen look up.
	public static UnitTower[] AddCampaignManagers(GameObject a_Parent)
	{
		GameObject managers = Obj("CampaignManagers", a_Parent);
		ExperienceManager experience = managers.AddComponent<ExperienceManager>();
		experience.m_AlwaysUnlockedTowers = new SiegecraftTowerType[] { SiegecraftTowerType.Wall, SiegecraftTowerType.Crossbow, SiegecraftTowerType.Ballista };
		experience.m_AlwaysUnlockedItems = new ItemType[0];
		experience.m_LevelUnlockables = new LevelUnlockables[]
		{
			new LevelUnlockables { m_ExperienceNeededToUnlock = 100, m_UnlockedTowers = new SiegecraftTowerType[] { SiegecraftTowerType.PotOfOil }, m_UnlockedItems = new ItemType[] { ItemType.HoneyPot } },
			new LevelUnlockables { m_ExperienceNeededToUnlock = 200, m_UnlockedTowers = new SiegecraftTowerType[] { SiegecraftTowerType.Catapult }, m_UnlockedItems = new ItemType[] { ItemType.FireWall } },
			new LevelUnlockables { m_ExperienceNeededToUnlock = 300, m_UnlockedTowers = new SiegecraftTowerType[] { SiegecraftTowerType.Mystic }, m_UnlockedItems = new ItemType[0] },
		};
		for (int i = 0; i < experience.m_LevelUnlockables.Length; i++)
			experience.m_LevelUnlockables[i].m_GooglePlayGameServicesAchievementToUnlock = "gpg.experience.level" + (i + 2);
		TowerPrefabManager prefabs = managers.AddComponent<TowerPrefabManager>();
		prefabs.m_TowerPrefabs = TowerPrefabs();
		return prefabs.m_TowerPrefabs;
	}

	static LevelSelection LevelButton(int a_Index, GameObject a_Map, LevelSelectScreenManager a_Manager, LevelSelection a_Previous)
	{
		GameObject parent = Obj("Level" + (a_Index + 1), a_Map);
		GameObject button = Button("LevelButton", parent, null, null);
		UIButtonMessage message = button.AddComponent<UIButtonMessage>();
		message.functionName = "LevelOnClick";
		LevelSelection level = button.AddComponent<LevelSelection>();
		level.m_ParentGameobject = parent;
		level.m_Manager = a_Manager;
		level.m_CurrentLevelParticlesParent = Obj("CurrentLevelParticles", button);
		level.m_LevelLoadData = new LevelLoadData();
		level.m_LevelLoadData.m_SceneToLoad = LEVEL_SCENES[a_Index];
		level.m_LevelLoadData.m_LevelNameTag = "Level.Name" + (a_Index + 1);
		level.m_LevelLoadData.m_LevelID = a_Index + 1;
		level.m_LevelLoadData.m_LevelIndex = a_Index;
		level.m_LevelLoadData.m_GameCenterLeaderboardID = "grp.sctd.level" + (a_Index + 1);
		level.m_LevelLoadData.m_GooglePlayGamesLeaderboardID = "gpg.level" + (a_Index + 1);
		level.m_LevelLoadData.m_LevelsRequiredToUnlock = a_Previous != null ? new LevelSelection[] { a_Previous } : new LevelSelection[0];
		LevelSelectionPerfectIcons icons = Add<LevelSelectionPerfectIcons>("Icons", a_Map);
		icons.m_EasyPerfectParent = Obj("EasyPerfect", icons.gameObject);
		icons.m_HardPerfectParent = Obj("HardPerfect", icons.gameObject);
		icons.m_EasyImperfectParent = Obj("EasyImperfect", icons.gameObject);
		icons.m_HardImperfectParent = Obj("HardImperfect", icons.gameObject);
		icons.m_LevelNameParent = Obj("LevelName", icons.gameObject);
		icons.m_LevelNameLabel = icons.m_LevelNameParent.AddComponent<UILabel>();
		icons.gameObject.name = "Level" + (a_Index + 1) + "Icons";
		GameObject photo = EngineHost.NewPrefab("FriendPhoto");
		icons.m_GCPhotoPrefab = photo.AddComponent<GameCenterSinglePlayerPhoto>();
		icons.m_GCPhotoPrefab.m_UITexture = photo.AddComponent<UITexture>();
		level.m_LevelSelectionIcons = icons;
		if (a_Previous != null)
		{
			LevelSelectionUnlockPath path = Add<LevelSelectionUnlockPath>("Level" + (a_Index + 1) + "Path", a_Map);
			path.m_MeshRenderers = new MeshRenderer[] { Add<MeshRenderer>("Step0", path.gameObject), Add<MeshRenderer>("Step1", path.gameObject) };
			path.m_FadeDurationPerStep = 0.2f;
			path.m_WaitBetweenEachStep = 0.2f;
			level.m_UnlockPath = path;
			level.m_PreviousLevel = a_Previous;
			a_Previous.m_NextLevel = level;
		}
		return level;
	}

	static TowerSelection TowerSelectionPrefab()
	{
		GameObject go = EngineHost.NewPrefab("TowerSelection");
		TowerSelection selection = go.AddComponent<TowerSelection>();
		selection.m_TowerNameLabel = Add<UILabel>("Name", go);
		selection.m_TowerDescriptionLabel = Add<UILabel>("Description", go);
		selection.m_TowerCostLabel = Add<UILabel>("Cost", go);
		selection.m_TowerIconSprite = Add<UISprite>("Icon", go);
		selection.m_TowerModelSprite = Add<UISprite>("Model", go);
		selection.m_TowerLockedSpriteParent = Obj("Locked", go);
		selection.m_AllWidgetsToFade = new UIWidget[] { selection.m_TowerIconSprite, selection.m_TowerModelSprite };
		selection.m_ChooseButtonParent = Button("ChooseButton", go, go, "TowerSelected");
		selection.m_CancelButtonParent = Button("CancelButton", go, go, "TowerDeselected");
		selection.m_LockedButtonParent = Obj("LockedButton", go);
		selection.m_IconParentBuff = Obj("IconBuff", go);
		selection.m_IconParentGround = Obj("IconGround", go);
		selection.m_IconParentAir = Obj("IconAir", go);
		selection.m_IconParentSlow = Obj("IconSlow", go);
		selection.m_IconParentStun = Obj("IconStun", go);
		selection.m_IconParentSplash = Obj("IconSplash", go);
		selection.m_IconParentAoE = Obj("IconAoE", go);
		selection.m_IconPositions = new Transform[] { Obj("IconPos0", go).transform, Obj("IconPos1", go).transform, Obj("IconPos2", go).transform };
		return selection;
	}

	static ItemSelection ItemSelectionPrefab()
	{
		GameObject go = EngineHost.NewPrefab("ItemSelection");
		ItemSelection selection = go.AddComponent<ItemSelection>();
		selection.m_ItemNameLabel = Add<UILabel>("Name", go);
		selection.m_ItemDescriptionLabel = Add<UILabel>("Description", go);
		selection.m_CoinCostLabel = Add<UILabel>("CoinCost", go);
		selection.m_CoinsLabel = Add<UILabel>("Coins", go);
		selection.m_ItemLockedSpriteParent = Obj("Locked", go);
		selection.m_ItemPurchaseButton = Button("PurchaseButton", go, go, "PurchaseItem").AddComponent<UIButton>();
		selection.m_ItemIconSprite = Add<UISprite>("Icon", go);
		selection.m_ItemSelectionCircle = Add<UIButton>("Circle", go);
		selection.m_ChooseButton = Button("ChooseButton", go, go, "ItemSelected").AddComponent<UIButton>();
		selection.m_CancelButton = Button("CancelButton", go, go, "ItemDeselected").AddComponent<UIButton>();
		return selection;
	}

	public static MenuParts AddLevelSelect(GameObject a_Parent)
	{
		MenuParts parts = new MenuParts();

		// The music player keeps itself across scenes; the menu's clock does not.
		if (scrAudioSequencer.Instance == null)
		{
			GameObject music = Obj("Music", null);
			LevelMusicManager mm = music.AddComponent<LevelMusicManager>();
			mm.menuMusic = new AudioClip();
			mm.asyncMusic = new AudioClip();
			mm.victoryMusic = new AudioClip();
			mm.defeatMusic = new AudioClip();
			mm.actionMusic = new AudioClip[] { new AudioClip(), new AudioClip() };
			scrAudioSequencer sequencer = music.AddComponent<scrAudioSequencer>();
			sequencer.mm = mm;
			sequencer.m_SpecialSounds = new AudioSource[] { music.AddComponent<AudioSource>() };
			sequencer.m_PlayThemeOnStart = true;
		}
		if (scrTimeKeeper.Instance == null)
			Add<scrTimeKeeper>("TimeKeeper", null).b_autoStart = true;

		UnitTower[] towers = AddCampaignManagers(a_Parent);

		// The map with its levels, and the easy/hard question.
		parts.m_LevelSelectParent = Obj("LevelSelect", a_Parent);
		GameObject map = Obj("Map", parts.m_LevelSelectParent);
		map.AddComponent<LevelSelectCameraControl>();
		LevelSelectScreenManager manager = parts.m_LevelSelectParent.AddComponent<LevelSelectScreenManager>();
		manager.m_LevelSelectParent = parts.m_LevelSelectParent;
		manager.m_DifficultyParent = Obj("Difficulty", a_Parent);
		Button("EasyButton", manager.m_DifficultyParent, parts.m_LevelSelectParent, "EasyOnClick");
		Button("HardButton", manager.m_DifficultyParent, parts.m_LevelSelectParent, "HardOnClick");
		Button("DifficultyBackButton", manager.m_DifficultyParent, parts.m_LevelSelectParent, "DifficultyBackOnClick");
		LevelSelection previous = null;
		for (int i = 0; i < LEVEL_SCENES.Length; i++)
			previous = LevelButton(i, map, manager, previous);
		// Both wait for Play on the main menu.
		parts.m_LevelSelectParent.SetActive(false);
		manager.m_DifficultyParent.SetActive(false);

		// The tower screen: the towers to pick from, four slots, next and back.
		GameObject towerScreen = Obj("TowerSelect", a_Parent);
		towerScreen.SetActive(false);
		TowerSelectScreenManager towerSelect = towerScreen.AddComponent<TowerSelectScreenManager>();
		towerSelect.m_LevelSelectParent = parts.m_LevelSelectParent;
		towerSelect.m_TowerSelectionPrefab = TowerSelectionPrefab();
		towerSelect.m_ScrollingGrid = Add<UIGrid>("Grid", towerScreen);
		towerSelect.m_TowerTypesToShow = new System.Collections.Generic.List<UnitTower> { towers[3], towers[2], towers[1], towers[4], towers[5] };
		towerSelect.m_TowerTypesToAlwaysAdd = new UnitTower[0];
		towerSelect.m_ChosenTowerIcons = new TowerSelectIcon[4];
		for (int i = 0; i < 4; i++)
		{
			TowerSelectIcon icon = Add<TowerSelectIcon>("ChosenTower" + i, towerScreen);
			icon.m_TowerIcon = Add<UISprite>("Icon", icon.gameObject);
			icon.m_SelectButtonParent = Button("SlotButton", icon.gameObject, icon.gameObject, "SelectedTowerSlot");
			icon.m_CostLabel = Add<UILabel>("Cost", icon.gameObject);
			icon.m_SelectedParticleSystem = Add<ParticleSystem>("Selected", icon.gameObject);
			icon.m_DeselectedParticleSystem = Add<ParticleSystem>("Deselected", icon.gameObject);
			towerSelect.m_ChosenTowerIcons[i] = icon;
		}
		GameObject next = Button("TowerNextButton", towerScreen, towerScreen, "NextOnClick");
		towerSelect.m_NextWidgets = new UIWidget[] { next.AddComponent<UISprite>() };
		towerSelect.m_FadeColor = Color.grey;
		Button("TowerBackButton", towerScreen, towerScreen, "BackOnClick");
		parts.m_TowerSelectScreenManager = towerSelect;
		manager.m_TowerSelectScreenManager = towerSelect;

		// The item screen.
		GameObject itemScreen = Obj("ItemSelect", a_Parent);
		itemScreen.SetActive(false);
		ItemSelectScreenManager itemSelect = itemScreen.AddComponent<ItemSelectScreenManager>();
		itemSelect.m_TowerSelectParent = towerScreen;
		itemSelect.m_ItemSelectionPrefab = ItemSelectionPrefab();
		itemSelect.m_ScrollingGrid = Add<UIGrid>("Grid", itemScreen);
		itemSelect.m_WallDescriptionItem = Obj("WallDescription", itemScreen);
		itemSelect.m_ItemsToShow = new BaseItem[2];
		for (int i = 0; i < 2; i++)
		{
			BaseItem item = EngineHost.NewPrefab("Item" + i).AddComponent<BaseItem>();
			item.m_ItemType = (ItemType)i;
			item.m_Icon = new Texture2D(4, 4);
			item.m_Icon.name = "ItemIcon" + i;
			itemSelect.m_ItemsToShow[i] = item;
		}
		itemSelect.m_ChosenItemIcons = new ItemSelectIcon[2];
		for (int i = 0; i < 2; i++)
		{
			ItemSelectIcon icon = Add<ItemSelectIcon>("ChosenItem" + i, itemScreen);
			icon.m_ItemIcon = Add<UISprite>("Icon", icon.gameObject);
			icon.m_SelectButton = Button("SlotButton", icon.gameObject, icon.gameObject, "SelectedItemSlot").AddComponent<UIButton>();
			icon.m_CountLabel = Add<UILabel>("Count", icon.gameObject);
			icon.m_SelectedParticleSystem = Add<ParticleSystem>("Selected", icon.gameObject);
			icon.m_DeselectedParticleSystem = Add<ParticleSystem>("Deselected", icon.gameObject);
			itemSelect.m_ChosenItemIcons[i] = icon;
		}
		Button("ItemNextButton", itemScreen, itemScreen, "NextOnClick");
		Button("ItemBackButton", itemScreen, itemScreen, "BackOnClick");
		towerSelect.m_ItemSelectParent = itemScreen;
		parts.m_ItemSelectScreenManager = itemSelect;

		// Settings: quality levels, sound and music volume steps, sound mute, the language flags; and
		// the popup that offers to resume a saved game.
		GameObject settings = Obj("Settings", a_Parent);
		SettingsScreenManager settingsManager = parts.m_SettingsScreenManager = settings.AddComponent<SettingsScreenManager>();
		GameObject panel = settingsManager.m_SettingsParent = Obj("SettingsPanel", settings);
		settingsManager.m_QualityButtons = new GameObject[4];
		for (int i = 0; i < 4; i++)
			settingsManager.m_QualityButtons[i] = Button("Quality" + (JALVIBEXQualityLevel)i, panel, settings, "QualityOnClick");
		settingsManager.m_SFXVolumeButtons = new GameObject[5];
		settingsManager.m_MusicVolumeButtons = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			settingsManager.m_SFXVolumeButtons[i] = Button("SoundVolume" + i, panel, settings, "SFXVolumeOnClick");
			settingsManager.m_MusicVolumeButtons[i] = Button("MusicVolume" + i, panel, settings, "MusicVolumeOnClick");
		}
		settingsManager.m_SFXMuteCheckbox = Button("SoundMute", panel, null, null).AddComponent<UICheckbox>();
		settingsManager.m_SFXMuteCheckbox.startsChecked = false;
		settingsManager.m_SFXMuteCheckbox.eventReceiver = settings;
		settingsManager.m_SFXMuteCheckbox.functionName = "SFXMuteOnChecked";
		DialogueScenes.AddFlags(panel, null);
		panel.SetActive(false);
		Button("SettingsBackButton", panel, settings, "BackOnClick");

		GameObject resume = Obj("ResumeGame", a_Parent);
		ResumeGameManager resumeManager = resume.AddComponent<ResumeGameManager>();
		resumeManager.m_Parent = Obj("ResumePopup", resume);
		resumeManager.m_LevelName = Add<UILabel>("LevelName", resumeManager.m_Parent).gameObject.AddComponent<I18nUILabelPrefixSuffix>();
		resumeManager.m_WaveNumber = Add<UILabel>("WaveNumber", resumeManager.m_Parent).gameObject.AddComponent<I18nUILabelPrefixSuffix>();
		resumeManager.m_LivesLeft = Add<UILabel>("LivesLeft", resumeManager.m_Parent).gameObject.AddComponent<I18nUILabelPrefixSuffix>();
		Button("ResumeYesButton", resumeManager.m_Parent, resume, "OnYesButtonPressed");
		Button("ResumeNoButton", resumeManager.m_Parent, resume, "OnNoButtonPressed");
		return parts;
	}
}
