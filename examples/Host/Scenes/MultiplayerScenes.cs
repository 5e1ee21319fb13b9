// The multiplayer scenes: the hotseat board (scAsync2Player/3Player/4Player), the lobby objects for scMainMenu, and the province level.
using System.Collections.Generic;
using UnityEngine;

public static class MultiplayerScenes
{
	public const string ZONE_LEVEL = "scAsyncProvince";

	public static void Register()
	{
		EngineHost.RegisterScene(Constants.SCENE_ASYNC_2PLAYER, () => BuildAsyncBoard(2));
		EngineHost.RegisterScene(Constants.SCENE_ASYNC_3PLAYER, () => BuildAsyncBoard(3));
		EngineHost.RegisterScene(Constants.SCENE_ASYNC_4PLAYER, () => BuildAsyncBoard(4));
		EngineHost.RegisterScene(ZONE_LEVEL, BuildProvinceLevel);
	}

	#region helpers
	static GameObject Child(GameObject a_Parent, string a_Name)
	{
		return SceneParts.Obj(a_Name, a_Parent);
	}

	static T Add<T>(GameObject a_Parent, string a_Name) where T : Component
	{
		return SceneParts.Add<T>(a_Name, a_Parent);
	}

	// A tappable NGUI button that sends a_Function to a_Target.
	static GameObject Button(GameObject a_Parent, string a_Name, GameObject a_Target, string a_Function)
	{
		return SceneParts.Button(a_Name, a_Parent, a_Target, a_Function);
	}

	static UICheckbox Checkbox(GameObject a_Parent, string a_Name, bool a_Checked, Transform a_RadioRoot, GameObject a_Receiver)
	{
		GameObject go = Child(a_Parent, a_Name);
		go.AddComponent<BoxCollider>();
		UICheckbox checkbox = go.AddComponent<UICheckbox>();
		checkbox.startsChecked = a_Checked;
		checkbox.radioButtonRoot = a_RadioRoot;
		checkbox.eventReceiver = a_Receiver;
		checkbox.functionName = "OnOptionChecked";
		return checkbox;
	}

	static UIImageButton ImageButton(GameObject a_Parent, string a_Name)
	{
		GameObject go = Child(a_Parent, a_Name);
		go.AddComponent<BoxCollider>();
		UIImageButton button = go.AddComponent<UIImageButton>();
		button.target = Add<UISprite>(go, "Sprite");
		button.normalSprite = "button";
		button.pressedSprite = "button_down";
		return button;
	}

	// A label whose text is set through I18nUILabelPrefixSuffix.
	static I18nUILabelPrefixSuffix PrefixSuffixLabel(GameObject a_GameObject)
	{
		a_GameObject.AddComponent<UILabel>();
		return a_GameObject.AddComponent<I18nUILabelPrefixSuffix>();
	}

	static AudioClip Clip(string a_Name, float a_Length)
	{
		AudioClip clip = new AudioClip();
		clip.name = a_Name;
		clip.length = a_Length;
		return clip;
	}

	static MeshRenderer Renderer(GameObject a_Parent, string a_Name)
	{
		MeshRenderer meshRenderer = Add<MeshRenderer>(a_Parent, a_Name);
		meshRenderer.materials = new Material[] { new Material(Shader.Find("Diffuse")) };
		return meshRenderer;
	}
	#endregion

	#region board
	public static void BuildAsyncBoard(int a_NumPlayers)
	{
		// Everything is wired while inactive, so each Awake finds its references; the manager wakes first.
		GameObject root = new GameObject("AsyncBoard");
		root.SetActive(false);

		GameObject managerGo = Child(root, "GameLevelAsyncManager");
		GameLevelAsyncManager manager = managerGo.AddComponent<GameLevelAsyncManager>();
		scrTimeKeeper timeKeeper = Add<scrTimeKeeper>(root, "TimeKeeper");
		timeKeeper.b_autoStart = true;
		Add<HideLoadingScreen>(root, "HideLoadingScreen");

		GameObject camera = Child(root, "Main Camera");
		timeKeeper.cameraToShake = camera.AddComponent<Camera>();
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0, 20, -20);
		manager.m_CameraTransform = camera.transform;

		manager.m_DefaultTowerRingTexture = new Texture2D(2, 2);
		manager.m_AttackTowerRingTexture = new Texture2D(2, 2);
		manager.m_BarracksTowerRingTexture = new Texture2D(2, 2);
		manager.m_CatapultTowerRingTexture = new Texture2D(2, 2);
		manager.m_DirigibleTowerRingTexture = new Texture2D(2, 2);
		manager.m_GoldMineTowerRingTexture = new Texture2D(2, 2);
		manager.m_FarmTowerRingTexture = new Texture2D(2, 2);
		manager.m_MineTowerRingTexture = new Texture2D(2, 2);
		manager.m_TrainTowerRingTexture = new Texture2D(2, 2);

		// Start provinces on a ring with a lizard province between each pair, and the centre.
		List<MultiplayerZone> zones = new List<MultiplayerZone>();
		GameObject zonesGo = Child(root, "Zones");
		for (int i = 0; i < a_NumPlayers; i++)
		{
			zones.Add(BuildZone(zonesGo, manager, "Start" + (i + 1), i, false, 2 * i * Mathf.PI / a_NumPlayers));
			zones.Add(BuildZone(zonesGo, manager, "Lizards" + (i + 1), -1, false, (2 * i + 1) * Mathf.PI / a_NumPlayers));
		}
		zones.Add(BuildZone(zonesGo, manager, "Centre", -1, true, 0));
		manager.m_AllZones = zones.ToArray();

		for (int i = 0; i < zones.Count - 1; i++)
		{
			List<MultiplayerZone> neighbours = new List<MultiplayerZone>();
			neighbours.Add(zones[(i + 1) % (zones.Count - 1)]);
			neighbours.Add(zones[(i + zones.Count - 2) % (zones.Count - 1)]);
			if (i % 2 == 1)
			{
				neighbours.Add(zones[zones.Count - 1]);
			}
			Connect(zones[i], neighbours);
		}
		List<MultiplayerZone> centreNeighbours = new List<MultiplayerZone>();
		for (int i = 1; i < zones.Count - 1; i += 2)
		{
			centreNeighbours.Add(zones[i]);
		}
		Connect(zones[zones.Count - 1], centreNeighbours);

		BuildReferenceHelper(root, manager, a_NumPlayers);

		AsyncPlayerColours colours = Add<AsyncPlayerColours>(root, "AsyncPlayerColours");
		colours.m_PlayerColours = new PlayerColours[4];
		Color[] playerColors = { Color.red, Color.blue, Color.green, Color.yellow };
		for (int i = 0; i < 4; i++)
		{
			colours.m_PlayerColours[i] = new PlayerColours();
			colours.m_PlayerColours[i].m_TextColor = playerColors[i];
			colours.m_PlayerColours[i].m_RegionGlowColor = playerColors[i];
			colours.m_PlayerColours[i].m_RegionCircleColor = playerColors[i];
		}
		colours.m_LizardColours = new PlayerColours();
		colours.m_LizardColours.m_RegionGlowColor = Color.grey;

		MultiplayerTutorialManager tutorial = Add<MultiplayerTutorialManager>(root, "MultiplayerTutorialManager");
		tutorial.m_DoShowMultiplayerTutorialInEditor = false;
		tutorial.m_TutorialStages = new GameObject[] { Child(tutorial.gameObject, "MultiplayerTutorialStage1") };
		tutorial.m_TutorialStages[0].AddComponent<TutorialFadeOutAsyncButtons>();

		root.SetActive(true);
	}

	static MultiplayerZone BuildZone(GameObject a_Parent, GameLevelAsyncManager a_Manager, string a_Name, int a_StartSeat, bool a_IsCentre, float a_Angle)
	{
		GameObject go = Child(a_Parent, a_Name);
		go.transform.position = a_IsCentre ? Vector3.zero : new Vector3(Mathf.Cos(a_Angle) * 10, 0, Mathf.Sin(a_Angle) * 10);
		go.AddComponent<BoxCollider>();
		MultiplayerZone zone = go.AddComponent<MultiplayerZone>();
		zone.m_Manager = a_Manager;
		zone.m_ZoneName = a_Name;
		zone.m_ZoneNameTag = "Zone." + a_Name;
		zone.m_IsCenterZone = a_IsCentre;
		zone.m_IsPlayer1StartZone = a_StartSeat == 0;
		zone.m_IsPlayer2StartZone = a_StartSeat == 1;
		zone.m_IsPlayer3StartZone = a_StartSeat == 2;
		zone.m_IsPlayer4StartZone = a_StartSeat == 3;
		zone.m_RandomLevelGroupID = 0;
		zone.m_PossibleLevelsToLoad = new string[] { ZONE_LEVEL, ZONE_LEVEL };
		zone.m_TutorialLevelToLoad = ZONE_LEVEL;
		zone.m_CameraZoomPosition = Child(go, "CameraZoom").transform;

		zone.m_ZoneColourMeshRenderer = Renderer(go, "Glow");
		zone.m_ChosenActionLabel = Add<UILabel>(go, "ChosenAction");
		zone.m_ActionDisplayLabel = Add<UILabel>(go, "ActionDisplay");
		zone.m_ActionDisplayLabel.gameObject.AddComponent<FollowTransformWithProjectionOffset>();
		zone.m_AttackKnightsBattleCountLabel = Add<UILabel>(go, "BattleCount");
		zone.m_AttackKnightsBattleCountLabel.gameObject.AddComponent<FollowTransformWithProjectionOffset>();
		zone.m_SwordsAttackingSprite = Add<UISprite>(go, "Swords");
		zone.m_BuildingSprite = Add<UISprite>(go, "Building");
		zone.m_TrainingSprite = Add<UISprite>(go, "Training");
		zone.m_MiningSprite = Add<UISprite>(go, "Mining");
		zone.m_SelectionArrows = Child(go, "SelectionArrows");

		zone.m_AttackTargetButtonParent = Child(go, "AttackTarget");
		Button(zone.m_AttackTargetButtonParent, a_Name + "AttackTargetButton", go, "OnSelectedForAttackTarget");
		zone.m_DefendButtonParent = Child(go, "Defend");
		Button(zone.m_DefendButtonParent, a_Name + "DefendButton", go, "OnSelectedForDefend");

		MultiplayerZone3DAssets assets = Add<MultiplayerZone3DAssets>(go, "3DAssets");
		zone.m_Zone3DAssets = assets;
		assets.m_ZoneCircleMeshRenderer = Renderer(assets.gameObject, "Circle");
		assets.m_3DKnight = Child(assets.gameObject, "Knight");
		assets.m_RequiresDefendingGameObjectParent = Child(assets.gameObject, "RequiresDefending");
		assets.m_HasGoldMineRoot = Child(assets.gameObject, "GoldMine");
		assets.m_HasBarracksRoot = Child(assets.gameObject, "Barracks");
		assets.m_GoldMineBuiltParticles = new ParticleSystem[0];
		assets.m_BarracksBuiltParticles = new ParticleSystem[0];
		assets.m_SheepUnitWanderer = BuildWanderer(assets.gameObject, "Sheep");
		assets.m_LizardUnitWanderer = BuildWanderer(assets.gameObject, "Lizards");
		assets.m_GoldCollectionDisplay = Add<GoldCollectionDisplay>(assets.gameObject, "GoldCollection");
		assets.m_GoldCollectionDisplay.gameObject.AddComponent<BoxCollider>();
		assets.m_KnightTrainedCollectionDisplay = Add<KnightTrainedCollectionDisplay>(assets.gameObject, "KnightCollection");
		assets.m_KnightTrainedCollectionDisplay.gameObject.AddComponent<BoxCollider>();
		assets.m_KnightTrainedCollectionDisplay.m_NumKnightsLabel = Add<UILabel>(assets.m_KnightTrainedCollectionDisplay.gameObject, "Count");
		assets.m_DirigibleDisplay = Add<DirigibleDisplay>(assets.gameObject, "Dirigible");
		return zone;
	}

	static AsyncUnitWanderer BuildWanderer(GameObject a_Parent, string a_Name)
	{
		AsyncUnitWanderer wanderer = Add<AsyncUnitWanderer>(a_Parent, a_Name);
		wanderer.m_UnitTransform = Child(wanderer.gameObject, "Unit").transform;
		wanderer.m_UnitRotationTransform = wanderer.m_UnitTransform;
		wanderer.m_Waypoints = new Transform[] { Child(a_Parent, a_Name + "Waypoint1").transform, Child(a_Parent, a_Name + "Waypoint2").transform };
		wanderer.m_Waypoints[1].localPosition = new Vector3(1, 0, 1);
		wanderer.m_InvalidWaypointConnections = new List<TransformPair>();
		wanderer.m_CountLabel = Add<UILabel>(wanderer.gameObject, "Count");
		return wanderer;
	}

	static void Connect(MultiplayerZone a_Zone, List<MultiplayerZone> a_Neighbours)
	{
		List<ConnectedZoneData> connections = new List<ConnectedZoneData>();
		foreach (MultiplayerZone other in a_Neighbours)
		{
			ConnectedZoneData connection = new ConnectedZoneData();
			connection.m_OtherZone = other;
			connection.m_AttackArrow = Child(a_Zone.gameObject, "ArrowTo" + other.name);
			connection.m_AttackArrow.transform.position = a_Zone.transform.position;
			Renderer(connection.m_AttackArrow, "Shaft");
			Child(connection.m_AttackArrow, "Tip").transform.position = other.transform.position;
			connections.Add(connection);
		}
		a_Zone.m_ConnectedZonesArray = connections.ToArray();
	}

	static void BuildReferenceHelper(GameObject a_Root, GameLevelAsyncManager a_Manager, int a_NumPlayers)
	{
		GameObject gui = Child(a_Root, "AsyncGUI");
		AsyncReferenceHelper helper = gui.AddComponent<AsyncReferenceHelper>();
		GameObject managerGo = a_Manager.gameObject;

		helper.m_CurrentPlayersTurnLabel = Add<UILabel>(gui, "CurrentPlayersTurn");
		helper.m_CurrentRoundLabel = Add<UILabel>(gui, "CurrentRound");
		helper.m_CurrentPhaseLabel = Add<UILabel>(gui, "CurrentPhase");
		helper.m_ViewActionsButtonParent = Child(gui, "ViewActions");
		Button(helper.m_ViewActionsButtonParent, "ViewActionsButton", managerGo, "OnViewActionsPressed");
		helper.m_SpeedUpActionsButtonParent = Child(gui, "SpeedUpActions");
		Button(helper.m_SpeedUpActionsButtonParent, "SpeedUpActionsButton", managerGo, "OnSpeedUpActionsPressed");
		helper.m_StartZoneDefenseButtonParent = Child(gui, "StartZoneDefense");
		Button(helper.m_StartZoneDefenseButtonParent, "StartZoneDefenseButton", managerGo, "OnStartZoneDefensePressed");
		helper.m_EndTurnButtonParent = Child(gui, "EndTurn");
		GameObject endTurn = Button(helper.m_EndTurnButtonParent, "EndTurnButton", managerGo, "OnEndTurnPressed");
		helper.m_EndTurnButtonWidgets = new UIWidget[] { endTurn.AddComponent<UISprite>() };
		// The way back to the main menu, whose lobby lists the saved game.
		Child(gui, "BoardMainMenuButton").AddComponent<UIButtonLoadLevel>().m_LevelToLoad = Constants.SCENE_MAIN_MENU;
		helper.m_SocialButtonsParent = Child(gui, "Social");
		helper.m_RankedGameParent = Child(gui, "Ranked");
		helper.m_DetailedPlayerStatsCollider = Child(gui, "DetailedPlayerStats");
		helper.m_ActionsGroupParent = Child(gui, "ActionsGroup");
		helper.m_BottomPiecesOffset = Child(gui, "BottomPieces");
		helper.m_BottomPiecesOffset.transform.localPosition = new Vector3(0, -100, 0);
		helper.m_LoopAudioSource = gui.AddComponent<AudioSource>();
		helper.m_AudioBattleLoop = Clip("BattleLoop", 4);
		helper.m_AudioBuilding = Clip("Building", 1);
		helper.m_AudioAttacking = Clip("Attacking", 1);
		helper.m_AudioMining = Clip("Mining", 1);
		helper.m_AudioKnightTrained = Clip("KnightTrained", 1);
		helper.m_AudioBattleLost = Clip("BattleLost", 1);
		helper.m_AudioBattleWon = Clip("BattleWon", 1);
		helper.m_AudioDirigible = Clip("Dirigible", 1);
		helper.m_AudioSheepLost = Clip("SheepLost", 1);
		helper.m_AudioLizardGrow = Clip("LizardGrow", 1);
		helper.m_ProvincesDefendedLabel = PrefixSuffixLabel(Child(gui, "ProvincesDefended"));
		helper.m_CommandsGivenLabel = PrefixSuffixLabel(Child(gui, "CommandsGiven"));
		helper.m_HotseatPlayerNameEntry = Add<HotseatPlayerNameEntry>(gui, "HotseatPlayerNameEntry");

		helper.m_PlayerData = new PlayerWrapper[a_NumPlayers];
		for (int i = 0; i < a_NumPlayers; i++)
		{
			GameObject row = Child(gui, "Player" + (i + 1));
			PlayerWrapper wrapper = new PlayerWrapper();
			wrapper.m_SimpleViewParent = Child(row, "Simple");
			wrapper.m_DetailedViewParent = Child(row, "Detailed");
			wrapper.m_SimplePlayerNameLabel = Add<UILabel>(wrapper.m_SimpleViewParent, "Name");
			wrapper.m_SimplePlayerRankLabel = Add<UILabel>(wrapper.m_SimpleViewParent, "Rank");
			wrapper.m_DetailedPlayerNameLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Name");
			wrapper.m_DetailedPlayerKnightsLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Knights");
			wrapper.m_DetailedPlayerCatapultsLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Catapults");
			wrapper.m_DetailedPlayerEyeInTheSkyLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Dirigibles");
			wrapper.m_DetailedPlayerScoreLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Score");
			wrapper.m_DetailedPlayerRankLabel = Add<UILabel>(wrapper.m_DetailedViewParent, "Rank");
			wrapper.m_CurrentPlayersTurnGameObjects = new GameObject[] { Child(row, "Turn") };
			wrapper.m_Flags = new UISprite[0];
			helper.m_PlayerData[i] = wrapper;
		}

		AsyncGameOverPanel gameOver = Add<AsyncGameOverPanel>(gui, "GameOverPanel");
		gameOver.m_Root = Child(gameOver.gameObject, "Root");
		gameOver.m_WinParent = Child(gameOver.m_Root, "Win");
		gameOver.m_LoseParent = Child(gameOver.m_Root, "Lose");
		gameOver.m_WinnersNameLabels = new UILabel[] { Add<UILabel>(gameOver.m_Root, "Winner") };
		gameOver.m_Root.SetActive(false);
		helper.m_GameOverPanel = gameOver;

		helper.m_ZoneStats = BuildZoneStats(gui, a_Manager);
		helper.m_AsyncTowerSelectManager = BuildTowerSelect(gui, a_Manager);
		BuildAsyncPopups(gui);
	}

	static ZoneStats BuildZoneStats(GameObject a_Gui, GameLevelAsyncManager a_Manager)
	{
		ZoneStats stats = Add<ZoneStats>(a_Gui, "ZoneStats");
		GameObject go = stats.gameObject;
		stats.m_Manager = a_Manager;
		stats.m_RootObject = Child(go, "Root");
		stats.m_OverlayToShow = Child(go, "Overlay");
		stats.m_ZoneActionsLabel = Add<UILabel>(stats.m_RootObject, "Actions");
		stats.m_ZoneTimeCounterLabel = Add<UILabel>(stats.m_RootObject, "TimeCounter");
		stats.m_ZoneActionSprite = Add<UISprite>(stats.m_RootObject, "ActionSprite");
		stats.m_ActionSeparatorSprite = Add<UISprite>(stats.m_RootObject, "Separator");
		stats.m_ActionProgressBar = Add<UISlider>(stats.m_RootObject, "Progress");
		stats.m_ZoneNameLabel = Add<UILabel>(stats.m_RootObject, "ZoneName");
		stats.m_OwnerNameLabel = Add<UILabel>(stats.m_RootObject, "Owner");
		stats.m_GoldCountLabel = Add<UILabel>(stats.m_RootObject, "Gold");
		stats.m_NumTowersCountLabel = Add<UILabel>(stats.m_RootObject, "Towers");
		stats.m_ZoneGoldMineUpgradeLabel = Add<UILabel>(stats.m_RootObject, "GoldMine");
		stats.m_ZoneGoldMineGlobalBonusLabel = Add<UILabel>(stats.m_RootObject, "GoldMineGlobal");
		stats.m_ZoneBarracksStrengthUpgradeLabel = Add<UILabel>(stats.m_RootObject, "BarracksStrength");
		stats.m_ZoneBarracksCapacityUpgradeLabel = Add<UILabel>(stats.m_RootObject, "BarracksCapacity");
		stats.m_ZoneSheepFarmSprite = Add<UISprite>(stats.m_RootObject, "SheepFarm");
		stats.m_ZoneSheepFarmUpgradeLevel = Add<UILabel>(stats.m_RootObject, "SheepFarmLevel");
		stats.m_TitleBackground = Add<UISprite>(stats.m_RootObject, "Title");

		ZoneActionButtons buttons = Add<ZoneActionButtons>(a_Gui, "ZoneActionButtons");
		GameObject b = buttons.gameObject;
		buttons.m_Manager = a_Manager;
		buttons.m_ZoneStats = stats;
		stats.m_ZoneActionButtons = buttons;

		buttons.m_NonActionsParent = Child(b, "NonActions");
		buttons.m_DefendRegion = Button(buttons.m_NonActionsParent, "DefendRegionButton", b, "OnDefendSelected");
		buttons.m_CancelBuilding = Button(buttons.m_NonActionsParent, "CancelBuildingButton", b, "OnCancelBuildingSelected");
		buttons.m_DeployDirigible = Button(buttons.m_NonActionsParent, "DeployDirigibleButton", b, "OnDeployDirigibleSelected");
		buttons.m_DirigibleInTransit = Child(buttons.m_NonActionsParent, "DirigibleInTransit");
		buttons.m_NoDirigiblesAvailable = Child(buttons.m_NonActionsParent, "NoDirigiblesAvailable");
		buttons.m_ViewProvince = Button(buttons.m_NonActionsParent, "ViewProvinceButton", b, "OnViewSelected");
		buttons.m_CancelAction = Button(buttons.m_NonActionsParent, "CancelActionButton", b, "OnCancelActionSelected");
		buttons.m_ViewProvinceRight = Button(buttons.m_NonActionsParent, "ViewProvinceRightButton", b, "OnViewSelected");

		buttons.m_StandardActionsParent = Child(b, "StandardActions");
		buttons.m_AttackButton = Button(buttons.m_StandardActionsParent, "AttackButton", b, "OnAttackSelected");
		buttons.m_BuildButton = Button(buttons.m_StandardActionsParent, "BuildButton", b, "OnBuildSelected");
		buttons.m_MineButton = Button(buttons.m_StandardActionsParent, "MineButton", b, "OnMineSelected");
		buttons.m_TrainButton = Button(buttons.m_StandardActionsParent, "TrainButton", b, "OnTrainSelected");
		buttons.m_ViewButton = Button(buttons.m_StandardActionsParent, "ViewButton", b, "OnViewSelected");

		buttons.m_BuildActionsParent = Child(b, "BuildActions");
		buttons.m_BuildCatapultButton = Button(buttons.m_BuildActionsParent, "BuildCatapultButton", b, "OnBuildCatapultSelected");
		buttons.m_BuildDirigibleButton = Button(buttons.m_BuildActionsParent, "BuildDirigibleButton", b, "OnBuildDirigibleSelected");
		buttons.m_BuildGoldMineButton = Button(buttons.m_BuildActionsParent, "BuildGoldMineButton", b, "OnBuildGoldMineSelected");
		buttons.m_UpgradeGoldMineButton = Button(buttons.m_BuildActionsParent, "UpgradeGoldMineButton", b, "OnUpgradeGoldMineSelected");
		buttons.m_BuildBarracksButton = Button(buttons.m_BuildActionsParent, "BuildBarracksButton", b, "OnBuildBarracksSelected");
		buttons.m_UpgradeBarracksButton = Button(buttons.m_BuildActionsParent, "UpgradeBarracksButton", b, "OnUpgradeBarracksSelected");
		buttons.m_BuildSheepFarmButton = Button(buttons.m_BuildActionsParent, "BuildSheepFarmButton", b, "OnBuildSheepFarmSelected");
		buttons.m_UpgradeSheepFarmButton = Button(buttons.m_BuildActionsParent, "UpgradeSheepFarmButton", b, "OnUpgradeSheepFarmSelected");
		buttons.m_BuildBackButton = Button(buttons.m_BuildActionsParent, "BuildBackButton", b, "OnBuildBackSelected");

		buttons.m_UpgradeGoldMineActionsParent = Child(b, "UpgradeGoldMineActions");
		buttons.m_UpgradeGoldMineLevelButton = Button(buttons.m_UpgradeGoldMineActionsParent, "GoldMineLevelButton", b, "OnGoldMineUpgradeLevelSelected");
		buttons.m_UpgradeGoldMineLevel = PrefixSuffixLabel(buttons.m_UpgradeGoldMineLevelButton);
		buttons.m_UpgradeGoldMineGlobalButton = Button(buttons.m_UpgradeGoldMineActionsParent, "GoldMineGlobalButton", b, "OnGoldMineGlobalUpgradeSelected");
		buttons.m_UpgradeGoldMineGlobalLabel = buttons.m_UpgradeGoldMineGlobalButton.AddComponent<UILabel>();
		buttons.m_UpgradeGoldMineBackButton = Button(buttons.m_UpgradeGoldMineActionsParent, "GoldMineBackButton", b, "OnUpgradeGoldMineBackSelected");

		buttons.m_UpgradeBarracksActionsParent = Child(b, "UpgradeBarracksActions");
		buttons.m_UpgradeBarracksStrengthButton = Button(buttons.m_UpgradeBarracksActionsParent, "BarracksStrengthButton", b, "OnBarracksUpgradeStrengthSelected");
		buttons.m_UpgradeBarracksStrength = PrefixSuffixLabel(buttons.m_UpgradeBarracksStrengthButton);
		buttons.m_UpgradeBarracksCapacityButton = Button(buttons.m_UpgradeBarracksActionsParent, "BarracksCapacityButton", b, "OnBarracksUpgradeCapacitySelected");
		buttons.m_UpgradeBarracksCapacity = PrefixSuffixLabel(buttons.m_UpgradeBarracksCapacityButton);
		buttons.m_UpgradeBarracksBackButton = Button(buttons.m_UpgradeBarracksActionsParent, "BarracksBackButton", b, "OnUpgradeBarracksBackSelected");

		buttons.m_AttackActionsParent = Child(b, "AttackActions");
		buttons.m_AttackBackButton = Button(buttons.m_AttackActionsParent, "AttackBackButton", b, "OnAttackBackSelected");

		buttons.m_AttackPopupParent = Child(b, "AttackPopup");
		buttons.m_DecreaseKnightsButton = Button(buttons.m_AttackPopupParent, "DecreaseKnightsButton", b, "OnDecreaseKnightsClicked");
		buttons.m_IncreaseKnightsButton = Button(buttons.m_AttackPopupParent, "IncreaseKnightsButton", b, "OnIncreaseKnightsClicked");
		buttons.m_KnightsCountLabel = Add<UILabel>(buttons.m_AttackPopupParent, "KnightsCount");
		buttons.m_DecreaseCatapultsButton = Button(buttons.m_AttackPopupParent, "DecreaseCatapultsButton", b, "OnDecreaseCatapultsClicked");
		buttons.m_IncreaseCatapultsButton = Button(buttons.m_AttackPopupParent, "IncreaseCatapultsButton", b, "OnIncreaseCatapultsClicked");
		buttons.m_CatapultsCountLabel = Add<UILabel>(buttons.m_AttackPopupParent, "CatapultsCount");
		buttons.m_AttackCancelButton = Button(buttons.m_AttackPopupParent, "AttackCancelButton", b, "OnAttackPopupCancelSelected");
		buttons.m_AttackConfirmButton = Button(buttons.m_AttackPopupParent, "AttackConfirmButton", b, "OnAttackPopupConfirmSelected");

		// The buttons the multiplayer tutorial's steps fade (TutorialFadeOutAsyncButtons).
		TutorialFadeOutAsyncButtonsManager fader = b.AddComponent<TutorialFadeOutAsyncButtonsManager>();
		fader.m_FadeDefendProvinceButtons = Widgets(buttons.m_DefendRegion);
		fader.m_FadeAttackButtons = Widgets(buttons.m_AttackButton);
		fader.m_FadeBuildButtons = Widgets(buttons.m_BuildButton);
		fader.m_FadeMineButtons = Widgets(buttons.m_MineButton);
		fader.m_FadeTrainButtons = Widgets(buttons.m_TrainButton);
		fader.m_FadeViewButtons = Widgets(buttons.m_ViewButton);
		fader.m_FadeKnightsMinusButtons = Widgets(buttons.m_DecreaseKnightsButton);
		fader.m_FadeKnightsPlusButtons = Widgets(buttons.m_IncreaseKnightsButton);
		fader.m_FadeCatapultsMinusButtons = Widgets(buttons.m_DecreaseCatapultsButton);
		fader.m_FadeCatapultsPlusButtons = Widgets(buttons.m_IncreaseCatapultsButton);
		fader.m_FadeAttackBackButtons = Widgets(buttons.m_AttackBackButton);
		fader.m_FadeBuildCatapultButtons = Widgets(buttons.m_BuildCatapultButton);
		fader.m_FadeBuildDirigibleButtons = Widgets(buttons.m_BuildDirigibleButton);
		fader.m_FadeBuildMineButtons = Widgets(buttons.m_BuildGoldMineButton);
		fader.m_FadeBuildBarracksButtons = Widgets(buttons.m_BuildBarracksButton);
		fader.m_FadeBuildFarmButtons = Widgets(buttons.m_BuildSheepFarmButton);
		fader.m_FadeBuildBackButtons = Widgets(buttons.m_BuildBackButton);
		fader.m_FadeCancelAttackButtons = Widgets(buttons.m_AttackCancelButton);
		fader.m_FadeConfirmAttackButtons = Widgets(buttons.m_AttackConfirmButton);
		return stats;
	}

	static UIWidget[] Widgets(GameObject a_Button)
	{
		return new UIWidget[] { a_Button.AddComponent<UISprite>() };
	}

	static AsyncTowerSelectScreenManager BuildTowerSelect(GameObject a_Gui, GameLevelAsyncManager a_Manager)
	{
		GameObject go = Child(a_Gui, "AsyncTowerSelect");
		AsyncTowerSelectScreenManager towerSelect = go.AddComponent<AsyncTowerSelectScreenManager>();
		towerSelect.m_AsyncManager = a_Manager;
		towerSelect.m_ScrollingGrid = Add<UIGrid>(go, "Grid");
		towerSelect.m_TowerSelectionPrefab = TowerSelectionPrefab();
		towerSelect.m_TowerTypesToShow = new List<UnitTower>(GameplayScenes.TowerPrefabs());
		towerSelect.m_TowerTypesToAlwaysAdd = new UnitTower[0];
		towerSelect.m_ChosenTowerIcons = new TowerSelectIcon[6];
		for (int i = 0; i < towerSelect.m_ChosenTowerIcons.Length; i++)
		{
			TowerSelectIcon icon = Add<TowerSelectIcon>(go, "ChosenTower" + (i + 1));
			icon.m_TowerIcon = Add<UISprite>(icon.gameObject, "Icon");
			icon.m_CostLabel = Add<UILabel>(icon.gameObject, "Cost");
			icon.m_SelectedParticleSystem = Add<ParticleSystem>(icon.gameObject, "Selected");
			icon.m_DeselectedParticleSystem = Add<ParticleSystem>(icon.gameObject, "Deselected");
			icon.m_SelectButtonParent = Button(icon.gameObject, "ChosenTower" + (i + 1) + "Button", icon.gameObject, "SelectedTowerSlot");
			towerSelect.m_ChosenTowerIcons[i] = icon;
		}
		towerSelect.m_NextWidgets = new UIWidget[] { Button(go, "AsyncTowerNextButton", go, "NextOnClick").AddComponent<UISprite>() };
		Button(go, "AsyncTowerBackButton", go, "BackOnClick");
		towerSelect.m_FadeColor = Color.grey;
		go.SetActive(false);
		return towerSelect;
	}

	// One entry of the tower list: "ChooseTowerButton" picks it, "CancelTowerButton" gives it back.
	static TowerSelection TowerSelectionPrefab()
	{
		GameObject prefab = EngineHost.NewPrefab("AsyncTowerSelection");
		TowerSelection selection = prefab.AddComponent<TowerSelection>();
		selection.m_TowerNameLabel = Add<UILabel>(prefab, "Name");
		selection.m_TowerDescriptionLabel = Add<UILabel>(prefab, "Description");
		selection.m_TowerCostLabel = Add<UILabel>(prefab, "Cost");
		selection.m_TowerIconSprite = Add<UISprite>(prefab, "Icon");
		selection.m_TowerModelSprite = Add<UISprite>(prefab, "Model");
		selection.m_TowerLockedSpriteParent = Child(prefab, "Locked");
		selection.m_AllWidgetsToFade = new UIWidget[] { selection.m_TowerIconSprite, selection.m_TowerModelSprite };
		selection.m_ChooseButtonParent = Child(prefab, "Choose");
		Button(selection.m_ChooseButtonParent, "ChooseTowerButton", prefab, "TowerSelected");
		selection.m_CancelButtonParent = Child(prefab, "Cancel");
		Button(selection.m_CancelButtonParent, "CancelTowerButton", prefab, "TowerDeselected");
		selection.m_LockedButtonParent = Child(prefab, "LockedButton");
		selection.m_IconParentBuff = Child(prefab, "Buff");
		selection.m_IconParentGround = Child(prefab, "Ground");
		selection.m_IconParentAir = Child(prefab, "Air");
		selection.m_IconParentSlow = Child(prefab, "Slow");
		selection.m_IconParentStun = Child(prefab, "Stun");
		selection.m_IconParentSplash = Child(prefab, "Splash");
		selection.m_IconParentAoE = Child(prefab, "AoE");
		selection.m_IconPositions = new Transform[] { Child(prefab, "IconPosition1").transform, Child(prefab, "IconPosition2").transform };
		return selection;
	}

	static void BuildAsyncPopups(GameObject a_Gui)
	{
		GameObject go = Child(a_Gui, "AsyncPopups");
		AsyncPopupMessageManager popups = go.AddComponent<AsyncPopupMessageManager>();
		popups.m_BoxCollider = go.AddComponent<BoxCollider>();

		popups.m_ViewActionsPopupParent = Popup(go, "ViewActionsPopup", true);
		popups.m_ViewActionsLabel = Add<UILabel>(popups.m_ViewActionsPopupParent, "Text");
		popups.m_ActionsRemainingPopupParent = Popup(go, "ActionsRemainingPopup", true);
		popups.m_ActionsRemainingLabel = Add<UILabel>(popups.m_ActionsRemainingPopupParent, "Text");
		popups.m_CancelBuildingPopupParent = Popup(go, "CancelBuildingPopup", false);
		popups.m_CancelBuildingLabel = Add<UILabel>(popups.m_CancelBuildingPopupParent, "Text");
		popups.m_PlayerLostBasePopupParent = Popup(go, "PlayerLostBasePopup", true);
		popups.m_PlayerLostBaseLabel = Add<UILabel>(popups.m_PlayerLostBasePopupParent, "Text");
		popups.m_TrainingTooManyKnightsPopupParent = Popup(go, "TrainingTooManyKnightsPopup", false);
		popups.m_AttackWithMoreKnightsPopupParent = Popup(go, "AttackWithMoreKnightsPopup", false);
		popups.m_TimeToDefendPopupParent = Popup(go, "TimeToDefendPopup", true);
		popups.m_TimeToChooseActionsPopupParent = Popup(go, "TimeToChooseActionsPopup", true);
		popups.m_TimeToAttackTargetPopupParent = Popup(go, "TimeToAttackTargetPopup", true);
		popups.m_RoundSummaryPopupParent = Popup(go, "RoundSummaryPopup", true);
		popups.m_RoundSummaryBodyLabel = Add<UILabel>(popups.m_RoundSummaryPopupParent, "Text");
		popups.m_RoundSummaryLeftButton = Button(popups.m_RoundSummaryPopupParent, "RoundSummaryLeftButton", go, "OnRoundSummaryLeftButtonPressed");
		popups.m_RoundSummaryRightButton = Button(popups.m_RoundSummaryPopupParent, "RoundSummaryRightButton", go, "OnRoundSummaryRightButtonPressed");
	}

	// A popup parent with an OK button, or Yes and No buttons; each button is named after the popup.
	static GameObject Popup(GameObject a_Manager, string a_Name, bool a_IsOK)
	{
		GameObject parent = Child(a_Manager, a_Name);
		if (a_IsOK)
		{
			Button(parent, a_Name + "OK", a_Manager, "OnOKButtonPressed");
		}
		else
		{
			Button(parent, a_Name + "Yes", a_Manager, "OnYesButtonPressed");
			Button(parent, a_Name + "No", a_Manager, "OnNoButtonPressed");
		}
		return parent;
	}
	#endregion

	#region province level
	// A province's defence: the campaign's tower-defence level with the async pieces (catapult attack panel,
	// view-only switch, knight prefabs, async score screen whose "AsyncContinueButton" returns to the board).
	public static void BuildProvinceLevel()
	{
		GameplayScenes.BuildLevel();
		if (UnityEngine.Object.FindObjectOfType(typeof(StatTracker)) == null)
		{
			new GameObject("StatTracker").AddComponent<StatTracker>();
		}
		// The campaign's tutorial stays out of a province.
		((SinglePlayerTutorialManager)UnityEngine.Object.FindObjectOfType(typeof(SinglePlayerTutorialManager))).gameObject.AddComponent<DisableIfAsyncGame>();

		GameObject root = new GameObject("AsyncLevel");
		root.SetActive(false);
		Add<HideLoadingScreen>(root, "HideLoadingScreen");

		AsyncKnightPrefabManager knights = Add<AsyncKnightPrefabManager>(root, "AsyncKnightPrefabManager");
		knights.m_Player1KnightUnitPrefab = GameplayScenes.CreepPrefab("Player1Knight", 10, 6);
		knights.m_Player2KnightUnitPrefab = GameplayScenes.CreepPrefab("Player2Knight", 10, 6);
		knights.m_Player3KnightUnitPrefab = GameplayScenes.CreepPrefab("Player3Knight", 10, 6);
		knights.m_Player4KnightUnitPrefab = GameplayScenes.CreepPrefab("Player4Knight", 10, 6);

		AsyncCatapultAttackPanelManager catapults = Add<AsyncCatapultAttackPanelManager>(root, "AsyncCatapultAttackPanel");
		catapults.m_Root = Child(catapults.gameObject, "Root");
		catapults.m_Collider = Child(catapults.gameObject, "Collider");
		catapults.m_PopupBodyLabel = Add<UILabel>(catapults.m_Root, "Body");
		Button(catapults.m_Root, "ContinueAttackButton", catapults.gameObject, "ContinueAttackPressed");
		GameObject catapultPrefab = EngineHost.NewPrefab("AsyncCatapult");
		catapults.m_AsyncCatapultPrefab = catapultPrefab.AddComponent<AsyncLevelCatapult>();
		catapults.m_AsyncCatapultPrefab.m_CatapultLaunchPosition = Child(catapultPrefab, "Launch").transform;
		catapults.m_AsyncCatapultPrefab.m_Animation = catapultPrefab.AddComponent<Animation>();
		GameObject projectile = EngineHost.NewPrefab("CatapultProjectile");
		Child(projectile, "Rotator");
		catapults.m_CatapultProjectilePrefab = projectile;
		catapults.m_TowerDestroyedParticleEffectPrefab = EngineHost.NewPrefab("TowerDestroyedEffect");
		catapults.m_CatapultMoveSpeed = 20;
		catapults.m_CatapultProjectileSpeed = 20;

		AsyncMultiplayerViewOnlyZone viewOnly = Add<AsyncMultiplayerViewOnlyZone>(root, "AsyncViewOnly");
		viewOnly.m_GameObjectsToEnable = new GameObject[] { Button(viewOnly.gameObject, "ReturnToAsyncGameButton", viewOnly.gameObject, "OnReturnToAsyncGame") };
		viewOnly.m_GameObjectsToDisable = new GameObject[0];
		viewOnly.m_GameObjectsToEnable[0].SetActive(false);

		AsyncScoreScreenManager score = Add<AsyncScoreScreenManager>(root, "AsyncScoreScreen");
		GameObject go = score.gameObject;
		score.m_Root = Child(go, "Root");
		score.m_TweenTargets = new UITweener[0];
		score.m_VictoryParent = Child(score.m_Root, "Victory");
		score.m_FailureParent = Child(score.m_Root, "Failure");
		score.m_EnemiesKilledText = PrefixSuffixLabel(Child(score.m_Root, "EnemiesKilled"));
		score.m_TowersBuildText = PrefixSuffixLabel(Child(score.m_Root, "TowersBuilt"));
		score.m_LivesRemainingText = PrefixSuffixLabel(Child(score.m_Root, "LivesRemaining"));
		score.m_GoldRemainingText = PrefixSuffixLabel(Child(score.m_Root, "GoldRemaining"));
		score.m_TowersUpgradedText = PrefixSuffixLabel(Child(score.m_Root, "TowersUpgraded"));
		score.m_RoundMultiplierText = PrefixSuffixLabel(Child(score.m_Root, "RoundMultiplier"));
		score.m_TotalScoreLabel = PrefixSuffixLabel(Child(score.m_Root, "TotalScore"));
		score.m_ContinueButtonParent = Child(score.m_Root, "Continue");
		score.m_ButtonWidgets = new UIWidget[] { Button(score.m_ContinueButtonParent, "AsyncContinueButton", go, "ContinueOnClick").AddComponent<UISprite>() };
		score.m_ScreenshotTaker = Add<ScreenshotTaker>(go, "ScreenshotTaker");
		score.m_VideoParent = Child(score.m_Root, "Video");
		score.m_VideoScreenshotImage = Add<UITexture>(score.m_VideoParent, "Screenshot");
		score.m_ScoreParent = Child(score.m_Root, "Score");
		score.m_SocialParent = Child(score.m_Root, "Social");
		score.m_FacebookButtonParent = Child(score.m_SocialParent, "Facebook");
		score.m_FacebookLoadingParent = Child(score.m_SocialParent, "FacebookLoading");
		score.m_FacebookCompleteParent = Child(score.m_SocialParent, "FacebookComplete");
		score.m_TwitterButtonParent = Child(score.m_SocialParent, "Twitter");
		score.m_TwitterLoadingParent = Child(score.m_SocialParent, "TwitterLoading");
		score.m_TwitterCompleteParent = Child(score.m_SocialParent, "TwitterComplete");
		((GameCompletePanelManager)UnityEngine.Object.FindObjectOfType(typeof(GameCompletePanelManager))).m_AsyncScoreScreenManager = score;

		root.SetActive(true);
	}
	#endregion

	#region lobby
	// The multiplayer lobby of scMainMenu, under a_Parent: "MultiplayerButton" opens the list of hotseat games,
	// "NewGameButton" the new game panel (players, rounds, mode checkboxes), "StartGameButton" starts it,
	// "MultiplayerTutorialButton" loads the tutorial game.
	public static GameCenterMultiplayerCustomGUI AddLobby(GameObject a_Parent)
	{
		GameObject go = Child(a_Parent, "MultiplayerLobby");
		bool wasActive = go.activeSelf;
		go.SetActive(false);
		GameCenterMultiplayerCustomGUI lobby = go.AddComponent<GameCenterMultiplayerCustomGUI>();
		Add<ResetMultiplayerGameData>(go, "ResetMultiplayerGameData");

		Button(a_Parent, "MultiplayerButton", go, "MultiplayerPressed");
		lobby.m_GUIParent = Child(go, "GUI");
		GameObject gui = lobby.m_GUIParent;
		Button(gui, "CloseMultiplayerButton", go, "CloseMultiplayerPressed");
		Button(gui, "MultiplayerTutorialButton", go, "OnShowMultiplayerTutorial");
		Button(gui, "MultiplayerGamesButton", go, "OnShowMultiplayerGames");

		lobby.m_GameListPanel = Add<UIPanel>(gui, "GameListPanel");
		lobby.m_GameListDraggablePanel = Add<UIDraggablePanel>(gui, "GameListDraggable");
		lobby.m_GamesListGrid = Add<UIGrid>(lobby.m_GameListDraggablePanel.gameObject, "GamesGrid");
		lobby.m_GamesMyTurnSeparator = Child(lobby.m_GameListDraggablePanel.gameObject, "0_MyTurn");
		lobby.m_GamesOtherTurnSeparator = Child(lobby.m_GameListDraggablePanel.gameObject, "0_OtherTurn");
		lobby.m_GamesGameOverSeparator = Child(lobby.m_GameListDraggablePanel.gameObject, "0_GameOver");
		lobby.m_GamesHotSeatSeparator = Child(lobby.m_GameListDraggablePanel.gameObject, "0_HotSeat");
		Button(lobby.m_GameListPanel.gameObject, "NewGameButton", go, "NewGamePressed");

		lobby.m_NewGamePanel = Add<UIPanel>(gui, "NewGamePanel");
		GameObject newGame = lobby.m_NewGamePanel.gameObject;
		Transform players = Child(newGame, "Players").transform;
		Transform rounds = Child(newGame, "Rounds").transform;
		Transform mode = Child(newGame, "Mode").transform;
		lobby.m_2PlayerCheckbox = Checkbox(players.gameObject, "2PlayersCheckbox", true, players, go);
		lobby.m_3PlayerCheckbox = Checkbox(players.gameObject, "3PlayersCheckbox", false, players, go);
		lobby.m_4PlayerCheckbox = Checkbox(players.gameObject, "4PlayersCheckbox", false, players, go);
		lobby.m_10Rounds = Checkbox(rounds.gameObject, "10RoundsCheckbox", true, rounds, go);
		lobby.m_20Rounds = Checkbox(rounds.gameObject, "20RoundsCheckbox", false, rounds, go);
		lobby.m_30Rounds = Checkbox(rounds.gameObject, "30RoundsCheckbox", false, rounds, go);
		lobby.m_OnlineRankedMode = Checkbox(mode.gameObject, "RankedCheckbox", false, mode, go);
		lobby.m_OnlineFriendlyMode = Checkbox(mode.gameObject, "FriendlyCheckbox", false, mode, go);
		lobby.m_HotseatMode = Checkbox(mode.gameObject, "HotseatCheckbox", true, mode, go);
		lobby.m_2PlayerImageButton = ImageButton(players.gameObject, "2PlayersImage");
		lobby.m_3PlayerImageButton = ImageButton(players.gameObject, "3PlayersImage");
		lobby.m_4PlayerImageButton = ImageButton(players.gameObject, "4PlayersImage");
		lobby.m_10RoundsImageButton = ImageButton(rounds.gameObject, "10RoundsImage");
		lobby.m_20RoundsImageButton = ImageButton(rounds.gameObject, "20RoundsImage");
		lobby.m_30RoundsImageButton = ImageButton(rounds.gameObject, "30RoundsImage");
		lobby.m_OnlineRankedModeImageButton = ImageButton(mode.gameObject, "RankedImage");
		lobby.m_OnlineFriendlyModeImageButton = ImageButton(mode.gameObject, "FriendlyImage");
		lobby.m_HotseatModeImageButton = ImageButton(mode.gameObject, "HotseatImage");
		lobby.m_OnlineRankedLabel = Add<UILabel>(mode.gameObject, "RankedLabel");
		lobby.m_OnlineFriendlyLabel = Add<UILabel>(mode.gameObject, "FriendlyLabel");
		Button(newGame, "StartGameButton", go, "StartGame");
		Button(newGame, "NewGameBackButton", go, "NewGameBackPressed");

		lobby.m_SingleGameInfoPanel = Add<UIPanel>(gui, "SingleGameInfoPanel");
		GameObject info = lobby.m_SingleGameInfoPanel.gameObject;
		lobby.m_SingleGameViewTitle = Add<UILabel>(info, "Title");
		lobby.m_GameCreationDate = Add<UILabel>(info, "Created");
		lobby.m_LastActionDate = Add<UILabel>(info, "LastAction");
		lobby.m_CurrentPlayersTurn = Add<UILabel>(info, "CurrentTurn");
		lobby.m_RoundNumber = Add<UILabel>(info, "Round");
		lobby.m_RankedOrFriendlyLabel = Add<UILabel>(info, "RankedOrFriendly");
		lobby.m_DeleteButtonLabel = Add<UILabel>(info, "DeleteLabel");
		lobby.m_PlayButtonLabel = Add<UILabel>(info, "PlayLabel");
		lobby.m_PlayerViews = new MultiplayerGamePlayerView[4];
		for (int i = 0; i < 4; i++)
		{
			MultiplayerGamePlayerView view = new MultiplayerGamePlayerView();
			view.m_PlayerRoot = Child(info, "PlayerView" + (i + 1));
			view.m_PlayerName = Add<UILabel>(view.m_PlayerRoot, "Name");
			view.m_Active = Child(view.m_PlayerRoot, "Active");
			view.m_Idle = Child(view.m_PlayerRoot, "Idle");
			view.m_RIP = Child(view.m_PlayerRoot, "RIP");
			view.m_Disabled = Child(view.m_PlayerRoot, "Disabled");
			lobby.m_PlayerViews[i] = view;
		}
		Button(info, "PlayGameSingleViewButton", go, "PlayGameSingleView");
		Button(info, "DeleteGameSingleViewButton", go, "DeleteGameSingleView");
		Button(info, "SingleGameBackButton", go, "SingleGameBackPressed");

		lobby.m_JALVIBEXServerPlayerSelectPanel = Add<UIPanel>(gui, "ServerPlayerSelectPanel");
		lobby.m_Player2SelectPopup = Add<UIPopupList>(lobby.m_JALVIBEXServerPlayerSelectPanel.gameObject, "Player2Select");
		lobby.m_DeletingGamePanel = Add<UIPanel>(gui, "DeletingGamePanel");
		lobby.m_DeletingGameCancelButtonParent = Child(lobby.m_DeletingGamePanel.gameObject, "Cancel");

		lobby.m_SingleGamePrefab = BuildGameRowPrefab();

		go.SetActive(wasActive);
		return lobby;
	}

	// One row of the game list: LoadGameButton resumes, DeleteGameButton deletes (with the Yes/No popup).
	static GameCenterMultiplayerGameGUI BuildGameRowPrefab()
	{
		GameObject prefab = EngineHost.NewPrefab("SingleGame");
		GameCenterMultiplayerGameGUI row = prefab.AddComponent<GameCenterMultiplayerGameGUI>();
		row.m_RoundDescriptionLabel = Add<UILabel>(prefab, "RoundDescription");
		row.m_RoundNumLabel = Add<UILabel>(prefab, "RoundNum");
		row.m_CurrentTurnLabel = Add<UILabel>(prefab, "CurrentTurn");
		row.m_LastActionTimeLabel = Add<UILabel>(prefab, "LastActionTime");
		row.m_2PlayerVS = Child(prefab, "2PlayerVS");
		row.m_3PlayerVS = Child(prefab, "3PlayerVS");
		row.m_4PlayerVS = Child(prefab, "4PlayerVS");
		row.m_KnightPlayers = new KnightIcons[4];
		for (int i = 0; i < 4; i++)
		{
			KnightIcons icons = new KnightIcons();
			icons.m_Parent = Child(prefab, "Knight" + (i + 1));
			icons.m_Active = Child(icons.m_Parent, "Active");
			icons.m_Idle = Child(icons.m_Parent, "Idle");
			icons.m_RIP = Child(icons.m_Parent, "RIP");
			icons.m_Disabled = Child(icons.m_Parent, "Disabled");
			row.m_KnightPlayers[i] = icons;
		}
		Button(prefab, "LoadGameButton", prefab, "LoadGamePressed");
		row.m_DeleteButton = ImageButton(prefab, "DeleteButton");
		row.m_DeleteWidgets = new UIWidget[] { row.m_DeleteButton.target };
		Button(prefab, "DeleteGameButton", prefab, "DeleteGamePressed");
		Button(prefab, "GameInfoButton", prefab, "ShowGameInfoPressed");
		return row;
	}
	#endregion

	#region popups
	// PopupMessageManager's panel (it hides itself on Awake); its buttons are "PopupYesButton", "PopupNoButton"
	// and "PopupOKButton". Put it under a persistent object, or it dies at the next scene load.
	public static PopupMessageManager AddPopupMessageManager(GameObject a_Parent)
	{
		GameObject go = Child(a_Parent, "PopupMessage");
		go.SetActive(false);
		PopupMessageManager popup = go.AddComponent<PopupMessageManager>();
		popup.m_DialogueBox = Add<UIDialogueBoxOptimised>(go, "DialogueBox");
		popup.m_BodyLabel = Add<UILabel>(go, "Body");
		popup.m_BoxCollider = go.AddComponent<BoxCollider>();
		popup.m_BlackFade = Child(go, "BlackFade");
		popup.m_YesParent = Child(go, "Yes");
		popup.m_NoParent = Child(go, "No");
		popup.m_OKParent = Child(go, "OK");
		popup.m_YesLabel = Button(popup.m_YesParent, "PopupYesButton", go, "OnYesButtonPressed").AddComponent<UILabel>();
		popup.m_NoLabel = Button(popup.m_NoParent, "PopupNoButton", go, "OnNoButtonPressed").AddComponent<UILabel>();
		popup.m_OKLabel = Button(popup.m_OKParent, "PopupOKButton", go, "OnOKButtonPressed").AddComponent<UILabel>();
		go.SetActive(true);
		return popup;
	}
	#endregion
}
