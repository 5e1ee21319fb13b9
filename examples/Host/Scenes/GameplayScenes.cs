// The single-player campaign's scenes: a tower-defence level, and the level-select, tower-select and item-select screens of the main menu.
using UnityEngine;

public static class GameplayScenes
{
	public const string LEVEL_SCENE = "Level1-1";

	public static readonly string[] LEVEL_SCENES = { "Level1-1", "Level1-2", "Level1-3" };

	public static void Register()
	{
		foreach (string level in LEVEL_SCENES)
			EngineHost.RegisterScene(level, BuildLevel);
	}

	static GameObject Obj(string a_Name, GameObject a_Parent)
	{
		GameObject go = new GameObject(a_Name);
		if (a_Parent != null)
			go.transform.parent = a_Parent.transform;
		return go;
	}

	static T Add<T>(string a_Name, GameObject a_Parent) where T : Component
	{
		return Obj(a_Name, a_Parent).AddComponent<T>();
	}

	// A button as NGUI lays it out: a collider to take the touch and a message to its handler.
	static GameObject Button(string a_Name, GameObject a_Parent, GameObject a_Target, string a_Function)
	{
		GameObject go = Obj(a_Name, a_Parent);
		go.AddComponent<BoxCollider>();
		if (a_Target != null)
		{
			UIButtonMessage message = go.AddComponent<UIButtonMessage>();
			message.target = a_Target;
			message.functionName = a_Function;
		}
		return go;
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
		if (scrTimeKeeper.Instance == null)
		{
			scrTimeKeeper timeKeeper = Add<scrTimeKeeper>("TimeKeeper", null);
			timeKeeper.b_autoStart = true;
		}

		GameObject cameraObject = Obj("Main Camera", null);
		cameraObject.tag = "MainCamera";
		Camera camera = cameraObject.AddComponent<Camera>();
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
		TowerPrefabManager prefabManager = game.AddComponent<TowerPrefabManager>();
		prefabManager.m_TowerPrefabs = towers;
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
			SubWave sub = new SubWave { unit = creep, count = 2 + i, interval = 1, delay = 0.5f };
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

		BuildHUD(cameraControl, gameControl);
	}

	static void BuildHUD(CameraControl a_CameraControl, GameControl a_GameControl)
	{
		GameObject root = Obj("UI Root", null);
		GameObject hud = Obj("HUD", root);
		UInGUI gui = hud.AddComponent<UInGUI>();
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
		GameObject popup = Obj("WavePopup", hud);
		popup.AddComponent<UILabel>();
		a_GameControl.m_WaveNumberPopup = popup.AddComponent<WaveNumberPopup>();
		a_GameControl.m_WaveNumberPopup.m_WaveNumberLabel = popup.AddComponent<I18nUILabelPrefixSuffix>();
		popup.SetActive(false);

		GameObject superWeapon = Obj("SuperWeapon", hud);
		SuperWeaponManager superWeaponManager = superWeapon.AddComponent<SuperWeaponManager>();
		superWeaponManager.m_ProgressSlider = Add<UISlider>("Progress", superWeapon);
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
		fadeIn.m_ButtonsToAffect = new UIButton[0];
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
	public static void AddCampaignManagers(GameObject a_Parent)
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
		managers.AddComponent<TowerPrefabManager>().m_TowerPrefabs = TowerPrefabs();
	}
}
