using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs M1-M11: the hotseat multiplayer board, its lobby, its popups and its saved games.
public class MultiplayerTests
{
	const string BOARD2 = "scAsync2Player";
	static int s_LastLives;

	public MultiplayerTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		SceneBuilders.RegisterAll();
		GameLevelAsyncManager.m_AsyncGameData = null;
		GameLevelAsyncManager.m_CurrentGCMatch = null;
		GameLevelAsyncManager.m_CurrentJALVIBEXGame = null;
		GameLevelAsyncManager.m_DoHotseatGame = false;
		GameLevelAsyncManager.m_NumRoundsForGame = 0;
		MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial = false;
		TutorialManager.m_IsShowingTutorial = false;
		PopupMessageManager.HidePopup();
	}

	#region helpers
	static AsyncGameData Data { get { return GameLevelAsyncManager.m_AsyncGameData; } }

	static GameLevelAsyncManager Board { get { return UnityEngine.Object.FindObjectOfType(typeof(GameLevelAsyncManager)) as GameLevelAsyncManager; } }

	static void Click(string a_Name)
	{
		GameObject go = EngineHost.Find(a_Name);
		Assert.True(go != null, "no object " + a_Name);
		Assert.True(go.activeInHierarchy, a_Name + " is not shown");
		EngineHost.Click(go);
		EngineHost.Step();
	}

	static bool IsShown(string a_Name)
	{
		GameObject go = EngineHost.Find(a_Name);
		return go != null && go.activeInHierarchy;
	}

	// The main menu with its multiplayer lobby.
	static void OpenMainMenu()
	{
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU && IsShown("MultiplayerButton"), 600));
		EngineHost.RunFrames(5);
	}

	// Waits for a board other than a_Old (the board is reloaded between turns and after each defence).
	static GameLevelAsyncManager WaitForBoard(GameLevelAsyncManager a_Old, string a_Scene = BOARD2)
	{
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == a_Scene && Board != null && Board != a_Old, 900), a_Scene + " not loaded");
		EngineHost.RunFrames(5);
		return Board;
	}

	static void StartHotseatGameFromLobby(string a_PlayersCheckbox)
	{
		OpenMainMenu();
		Click("MultiplayerButton");
		Click("NewGameButton");
		Click(a_PlayersCheckbox);
		Click("StartGameButton");
	}

	// The start of a turn: watch last round's replay, read the summary, start defending.
	static void ReplayLastRound()
	{
		Click("ViewActionsPopupOK");
		Assert.True(EngineHost.RunUntil(() => Board.m_CurrentPhase == MultiplayerPhase.ReadyToDefendZones || IsShown("RoundSummaryPopup"), 3000));
		if (IsShown("RoundSummaryPopup"))
		{
			Click("RoundSummaryPopupOK");
		}
		Click("TimeToDefendPopupOK");
	}

	// The tower the tests pick for a province: the Ballista, fourth in the board's list.
	const string CHOOSE_BALLISTA = "13_AsyncTowerSelection(Clone)/Choose/ChooseTowerButton";

	static void WaitForProvince()
	{
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MultiplayerScenes.ZONE_LEVEL && GameControl.gameControl != null, 900));
		EngineHost.RunFrames(10);
	}

	// In a province's level: build the chosen tower on a_Nodes, play the waves, leave through Finish and Continue.
	static void PlayProvince(params int[] a_Nodes)
	{
		foreach (int node in a_Nodes)
		{
			GameplayTests.BuildAt("BuildButton3", node);
		}
		Click("SpawnButton");
		Assert.True(EngineHost.RunUntil(() => IsShown("FinishButton"), 9000));
		s_LastLives = GameControl.GetPlayerLife();
		Click("FinishButton");
		Assert.True(EngineHost.RunUntil(() => IsShown("AsyncContinueButton"), 300));
		Click("AsyncContinueButton");
		WaitForBoard(null);
	}

	// Tap a province: pick the Ballista if it has no towers chosen yet, and play its level.
	static void DefendZone(string a_Zone, params int[] a_Nodes)
	{
		Click(a_Zone);
		if (IsShown("AsyncTowerSelect"))
		{
			Click(CHOOSE_BALLISTA);
			Click("AsyncTowerNextButton");
		}
		WaitForProvince();
		PlayProvince(a_Nodes);
	}

	static void ChooseAction(string a_Zone, params string[] a_Buttons)
	{
		Click(a_Zone);
		foreach (string button in a_Buttons)
		{
			Click(button);
		}
	}

	static void Attack(string a_From, string a_Target, int a_Knights, int a_Catapults = 0)
	{
		Click(a_From);
		Click("AttackButton");
		if (IsShown("TimeToAttackTargetPopup"))
		{
			Click("TimeToAttackTargetPopupOK");
		}
		Click(a_Target);
		for (int i = 1; i < a_Knights; i++)
		{
			Click("IncreaseKnightsButton");
		}
		for (int i = 0; i < a_Catapults; i++)
		{
			Click("IncreaseCatapultsButton");
		}
		Click("AttackConfirmButton");
	}

	static void EndTurn()
	{
		GameLevelAsyncManager board = Board;
		Click("EndTurnButton");
		WaitForBoard(board);
	}

	static MultiplayerZone ZoneObject(string a_Name)
	{
		return EngineHost.Find(a_Name).GetComponent<MultiplayerZone>();
	}

	static AsyncZoneData Zone(string a_Name)
	{
		return ZoneObject(a_Name).LiveRoundZoneData;
	}

	// Round 0 of a new 2-player game: player 1 defends with a Ballista and attacks the lizards next door
	// with 2 knights, player 2 defends without towers and starts a gold mine (or a_Player2Build).
	static void PlayRoundZero(string a_Player2Build = "BuildGoldMineButton")
	{
		StartHotseatGameFromLobby("2PlayersCheckbox");
		WaitForBoard(null);
		ReplayLastRound();
		DefendZone("Start1", 0);
		Attack("Start1", "Lizards1", 2);
		EndTurn();
		ReplayLastRound();
		DefendZone("Start2");
		ChooseAction("Start2", "BuildButton", a_Player2Build);
		EndTurn();
	}
	#endregion

	[Fact]
	public void M1_MultiplayerLobbyList()
	{
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(1, 2);
		WaitForBoard(null);
		GameLevelAsyncManager.ReturnToHotseatAsyncGame();
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(2, 3);
		WaitForBoard(null, "scAsync3Player");
		GameLevelAsyncManager.ReturnToHotseatAsyncGame();
		EngineHost.RunFrames(5);

		OpenMainMenu();
		Click("MultiplayerButton");
		EngineHost.RunFrames(3);

		GameCenterMultiplayerGameGUI[] rows = (GameCenterMultiplayerGameGUI[])UnityEngine.Object.FindObjectsOfType(typeof(GameCenterMultiplayerGameGUI));
		Assert.Equal(2, rows.Length);
		Assert.True(IsShown("00_HotSeat"));
		foreach (GameCenterMultiplayerGameGUI row in rows)
		{
			Assert.True(row.GameIsHotseat);
			Assert.Equal("1", row.m_RoundNumLabel.text);
			Assert.StartsWith(I18nManager.GetTranslatedString("Player") + " 1's", row.m_CurrentTurnLabel.text);
			Assert.Equal(row.HotseatGameID == 2, row.m_3PlayerVS.activeSelf);
		}
	}

	[Fact]
	public void M2_NewHotseatGame()
	{
		StartHotseatGameFromLobby("3PlayersCheckbox");
		GameLevelAsyncManager board = WaitForBoard(null, "scAsync3Player");

		Assert.True(Data.m_GameIsHotseat);
		Assert.Equal(3, Data.m_Players.Length);
		Assert.Equal(AsyncGameData.STARTING_KNIGHTS, Data.m_Players[2].m_Knights);
		Assert.Equal(2, Zone("Start3").m_OwnerID);
		Assert.Equal(ZoneObject("Start3").m_StartingSheepCountFor10Rounds, Zone("Start3").m_NumSheep);
		Assert.Equal(-1, Zone("Lizards1").m_OwnerID);
		Assert.NotNull(Data.GetPostProcessedZoneDataArrayForRound(-1));
		Assert.NotNull(Data.GetPreProcessedZoneDataArrayForRound(-1));
		Assert.Equal(0, Data.GameRound);
		Assert.Equal(MultiplayerPhase.ReadyToViewActions, board.m_CurrentPhase);
		Assert.True(IsShown("ViewActionsPopup"));
	}

	[Fact]
	public void M3_ResumeDeleteAndTutorial()
	{
		OpenMainMenu();
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(7, 2);
		GameLevelAsyncManager board = WaitForBoard(null);
		Data.m_Players[1].m_Score = 123;
		GameLevelAsyncManager.ReturnToHotseatAsyncGame();
		WaitForBoard(board);

		// The board's way back: the main menu, whose lobby lists the saved game.
		Click("BoardMainMenuButton");
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU && IsShown("MultiplayerButton"), 600));
		Assert.Null(Data);
		Click("MultiplayerButton");
		EngineHost.RunFrames(3);
		Click("LoadGameButton");
		WaitForBoard(null);
		Assert.Equal(123, Data.m_Players[1].m_Score);
		Assert.Equal("HOTSEAT7", Data.m_GameID);

		OpenMainMenu();
		Click("MultiplayerButton");
		EngineHost.RunFrames(3);
		Click("DeleteGameButton");
		Click("PopupYesButton");
		EngineHost.RunFrames(3);
		Assert.Empty(GameLevelAsyncManager.GetAllPossibleHotseatGames());
		Assert.False(IsShown("PopupMessage"));
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(GameCenterMultiplayerGameGUI)));

		Click("MultiplayerTutorialButton");
		board = WaitForBoard(null);
		Assert.True(MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial);
		Assert.False(Data.m_GameIsHotseat);
		Assert.Equal(0, board.GetCurrentDevicePlayerIndex());
		Assert.True(IsShown("MultiplayerTutorialStage1"));
		// Its first stage fades the province's action buttons.
		Assert.Equal(Color.grey, EngineHost.Find("ZoneActionButtons/StandardActions/AttackButton").GetComponent<UISprite>().color);
	}

	[Fact]
	public void M4_ReplayLastRound()
	{
		PlayRoundZero();

		Click("ViewActionsPopupOK");
		Assert.Equal(MultiplayerPhase.ShowingDefense, Board.m_CurrentPhase);
		Assert.True(EngineHost.RunUntil(() => Board.m_CurrentPhase == MultiplayerPhase.ShowingActions, 600));
		EngineHost.RunFrames(10);
		Assert.True(ZoneObject("Start1").m_3DKnight.activeSelf);
		Assert.Equal(I18nManager.GetTranslatedString("Attack"), ZoneObject("Start1").m_ChosenActionLabel.text);
		Assert.True(EngineHost.RunUntil(() => IsShown("RoundSummaryPopup"), 900));
		Assert.True(Zone("Start1").m_HasActionBeenDisplayed);
		Assert.Contains(Data.m_Players[0].m_Score.ToString(), EngineHost.Find("RoundSummaryPopup/Text").GetComponent<UILabel>().text);
		Click("RoundSummaryPopupOK");
		Assert.Equal(MultiplayerPhase.ReadyToDefendZones, Board.m_CurrentPhase);
		Assert.True(IsShown("TimeToDefendPopup"));
	}

	[Fact]
	public void M5_DefendAZone()
	{
		StartHotseatGameFromLobby("2PlayersCheckbox");
		WaitForBoard(null);
		ReplayLastRound();
		Assert.True(IsShown("Start1DefendButton"));
		Assert.False(IsShown("Start2DefendButton"));

		Click("Start1");
		Assert.True(IsShown("AsyncTowerSelect"));
		Click(CHOOSE_BALLISTA);
		Click("AsyncTowerNextButton");
		Assert.Equal(0, Data.m_CurrentZoneBeingPlayed);
		Assert.Equal(SiegecraftTowerType.Ballista, Data.m_ZoneData[0].SelectedTowerType1);
		WaitForProvince();

		// The chosen tower is on the build button, the province's sheep are the lives, no campaign tutorial.
		Assert.Equal(SiegecraftTowerType.Ballista, EngineHost.Find("BuildButton3").GetComponent<ButtonTowerTemplate>().MatchingUnitTower.m_SiegecraftTowerType);
		Assert.Equal(Data.m_ZoneData[0].m_NumSheep, GameControl.GetPlayerLife());
		Assert.False(TutorialManager.m_IsShowingTutorial);
		PlayProvince(0, 1);

		Assert.True(Zone("Start1").m_HasBeenDefended);
		Assert.Equal(s_LastLives, Zone("Start1").m_NumSheep);
		Assert.Equal(2, Zone("Start1").m_NumTowers);
		Assert.Equal(0, Zone("Start1").m_CurrentSpawnWave);
		Assert.True(Data.m_Players[0].m_Score > 0);
		Assert.Equal(MultiplayerPhase.ChoosingActions, Board.m_CurrentPhase);
	}

	// Player 1 takes Lizards1 and defends it with towers; player 2 builds a catapult and attacks it with
	// knights and the catapult; player 1's next defence of Lizards1 meets both.
	[Fact]
	public void M6_CatapultAttackPanel()
	{
		PlayRoundZero("BuildCatapultButton");
		ReplayLastRound();
		DefendZone("Start1");
		Assert.Equal(1, Zone("Start1").m_NumTowers);
		DefendZone("Lizards1", 0, 1, 2, 3);
		ChooseAction("Start1", "MineButton");
		ChooseAction("Lizards1", "MineButton");
		EndTurn();
		ReplayLastRound();
		DefendZone("Start2", 0);
		Attack("Start2", "Lizards1", 2, 1);
		EndTurn();
		ReplayLastRound();

		int sheep = Zone("Lizards1").m_NumSheep;
		Click("Lizards1");
		WaitForProvince();
		Assert.Equal(sheep, GameControl.GetPlayerLife());
		Assert.Equal(4, BuildManager.buildManager.AsyncUnitTowersBuilt.Count);
		AsyncCatapultAttackPanelManager panel = (AsyncCatapultAttackPanelManager)UnityEngine.Object.FindObjectOfType(typeof(AsyncCatapultAttackPanelManager));
		Assert.True(EngineHost.RunUntil(() => panel.m_Root.activeSelf, 60));
		for (int i = 0; i < 10 && panel.m_Root.activeSelf; i++)
		{
			Click("ContinueAttackButton");
			EngineHost.RunUntil(() => panel.m_Root.activeSelf || !panel.m_Collider.activeSelf, 900);
		}
		Assert.InRange(4 - BuildManager.buildManager.AsyncUnitTowersBuilt.Count, 1, 3);
		Assert.False(panel.m_Collider.activeSelf);
		Assert.Equal(1, SpawnManager.GetCurrentWave());
		Assert.True(EngineHost.RunUntil(() => UnitCreep.s_Active.Exists(c => c.UnitName == "Player2Knight"), 300));
	}

	[Fact]
	public void M7_ZoneActions()
	{
		StartHotseatGameFromLobby("2PlayersCheckbox");
		WaitForBoard(null);
		ReplayLastRound();
		DefendZone("Start1");

		Attack("Start1", "Lizards1", 2);
		AsyncActionData attack = Zone("Start1").m_ChosenAction;
		Assert.Equal(MultiplayerAction.Attack, attack.m_Action);
		Assert.Equal(ZoneObject("Lizards1").m_ZoneIndex, attack.m_RegionTarget);
		Assert.Equal(2, attack.NumKnights);
		Assert.Equal(1, Data.GetNumFreeKnightsForPlayer(0));
		Assert.True(IsShown("ArrowToLizards1"));
		Assert.Equal("1 / 1", AsyncReferenceHelper.m_Instance.m_CommandsGivenLabel.Text);

		Click("CancelActionButton");
		Assert.Equal(MultiplayerAction.None, Zone("Start1").m_ChosenAction.m_Action);
		Assert.Equal(3, Data.GetNumFreeKnightsForPlayer(0));

		Click("BuildButton");
		Click("BuildBarracksButton");
		Assert.Equal(MultiplayerAction.Build, Zone("Start1").m_ChosenAction.m_Action);
		Assert.Equal(MultiplayerBuildOption.Barracks, Zone("Start1").m_ChosenAction.BuildOption);
		Assert.Equal(Board.m_NumTurnsToBuildBarracks, Zone("Start1").m_ChosenAction.BuildTimeRemaining);
		Texture ring = ZoneObject("Start1").m_Zone3DAssets.m_ZoneCircleMeshRenderer.materials[0].mainTexture;
		Assert.NotNull(ring);
		Assert.Same(Board.m_BarracksTowerRingTexture, ring);

		Click("Start2");
		Assert.True(IsShown("NoDirigiblesAvailable"));
		Click("Start2");
		Click("Start1");
		Click("ViewProvinceRightButton");
		Assert.True(Data.m_IsViewingEyeInTheSky);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MultiplayerScenes.ZONE_LEVEL, 600));
		EngineHost.RunFrames(5);
		Click("ReturnToAsyncGameButton");
		WaitForBoard(null);
		Assert.False(Data.m_IsViewingEyeInTheSky);
		Assert.Equal(MultiplayerAction.Build, Zone("Start1").m_ChosenAction.m_Action);
	}

	[Fact]
	public void M8_EndTurnAndResolveRound()
	{
		PlayRoundZero();

		Assert.Equal(1, Data.GameRound);
		Assert.Equal(0, Data.m_CurrentPlayerIndex);
		Assert.NotNull(Data.GetPreProcessedZoneDataArrayForRound(0));
		Assert.Equal(MultiplayerAction.Attack, Data.GetPostProcessedZoneDataForRound(0, 0).m_ChosenAction.m_Action);
		// 2 knights beat 1 lizard: the province is taken and the survivor comes back.
		Assert.Equal(0, Zone("Lizards1").m_OwnerID);
		Assert.Equal(2, Data.m_Players[0].m_Knights);
		// The gold mine has one more turn to go and carries on.
		Assert.Equal(MultiplayerAction.Build, Zone("Start2").m_ChosenAction.m_Action);
		Assert.Equal(Board.m_NumTurnsToBuildGoldMine - 1, Zone("Start2").m_ChosenAction.BuildTimeRemaining);

		AsyncGameData saved = new AsyncGameData();
		saved.m_GameIsHotseat = true;
		saved.LoadFromBytes(Convert.FromBase64String(PlayerPrefs.GetString(Constants.PLAYER_PREFS_HOTSEAT_MULTIPLAYER_GAME_SAVE + "1")), false);
		Assert.Equal(2, saved.m_GameTurn);
		Assert.Equal(0, saved.m_ZoneData[ZoneObject("Lizards1").m_ZoneIndex].m_OwnerID);
	}

	[Fact]
	public void M9_ScoreScreenAndGameOver()
	{
		StartHotseatGameFromLobby("2PlayersCheckbox");
		WaitForBoard(null);
		Data.m_NumRounds = 1;
		ReplayLastRound();
		DefendZone("Start1");
		ChooseAction("Start1", "MineButton");
		EndTurn();
		ReplayLastRound();
		DefendZone("Start2");
		ChooseAction("Start2", "MineButton");
		EndTurn();

		AsyncGameOverPanel panel = AsyncReferenceHelper.m_Instance.m_GameOverPanel;
		Assert.Equal(MultiplayerPhase.GameIsOver, Board.m_CurrentPhase);
		Assert.True(Data.m_HasShownGameOverActions);
		Assert.True(panel.m_Root.activeSelf);
		Assert.Equal(I18nManager.GetTranslatedString("Player") + " 1 won!", panel.m_WinnersNameLabels[0].text);
		Assert.Equal(Data.m_Players[0].m_Score.ToString(), AsyncReferenceHelper.m_Instance.m_PlayerData[0].m_DetailedPlayerScoreLabel.text);
		Assert.Equal("1", AsyncReferenceHelper.m_Instance.m_PlayerData[0].m_SimplePlayerRankLabel.text);
		Assert.Equal(AsyncPlayerColours.PlayerColours[1].m_RegionGlowColor, ZoneObject("Start2").m_ZoneColourMeshRenderer.materials[0].color);
		Assert.Equal((int)((30 + 20 + 25 + 300 + 5) * 0.5f), GameLevelAsyncManager.GetScoreForZoneDefense(1, 0, 10, 2, 1, 5, 100));
	}

	[Fact]
	public void M10_Popups()
	{
		OpenMainMenu();
		int yes = 0;
		PopupMessageManager.YesButtonPressed += () => { yes++; PopupMessageManager.HidePopup(); };
		PopupMessageManager.ShowPopup("Delete?", false);
		Assert.True(IsShown("PopupYesButton"));
		Assert.False(IsShown("PopupOKButton"));
		PopupMessageManager popup = (PopupMessageManager)UnityEngine.Object.FindObjectOfType(typeof(PopupMessageManager));
		Assert.Equal("Delete?", popup.m_BodyLabel.text);
		Click("PopupYesButton");
		Assert.Equal(1, yes);
		Assert.False(IsShown("PopupMessage"));

		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(1, 2);
		WaitForBoard(null);
		int cancelled = 0;
		AsyncPopupMessageManager.ShowCancelBuildingPopupParent("Cancel?", () => cancelled++);
		Assert.True(IsShown("CancelBuildingPopup"));
		Click("CancelBuildingPopupYes");
		Assert.Equal(1, cancelled);
		Assert.False(IsShown("CancelBuildingPopup"));
	}

	[Fact]
	public void M11_AsyncGameDataRoundTrip()
	{
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(3, 4);
		WaitForBoard(null, "scAsync4Player");
		Data.m_Players[3].m_HotSeatPlayerName = "Dora";
		Data.m_ZoneData[1].m_ChosenAction.m_Action = MultiplayerAction.Attack;
		Data.m_ZoneData[1].m_ChosenAction.m_RegionTarget = 2;
		Data.m_ZoneData[1].m_ChosenAction.NumKnights = 3;
		Data.m_EyeInTheSkyData.Add(new AsyncEyeInTheSkyData { m_OwnerID = 0, m_RegionID = 5, m_StartingRound = 0 });

		AsyncGameData copy = new AsyncGameData();
		copy.m_GameIsHotseat = true;
		copy.LoadFromBytes(Data.SaveToBytes(), false);
		Assert.True(copy.m_LoadedSuccessfully);
		Assert.Equal("HOTSEAT3", copy.m_GameID);
		Assert.Equal("Dora", copy.m_Players[3].m_HotSeatPlayerName);
		Assert.Equal(3, copy.m_ZoneData[1].m_ChosenAction.NumKnights);
		Assert.Equal(Data.m_ZoneData[0].m_NumSheep, copy.m_ZoneData[0].m_NumSheep);
		Assert.Equal(-1, copy.m_ZoneData[1].m_OwnerID);
		Assert.Equal(-1, copy.GetPostProcessedZoneDataArrayForRound(-1)[0].m_ChosenAction.m_RegionTarget);
		Assert.Equal(5, copy.m_EyeInTheSkyData[0].m_RegionID);
		Assert.True(copy.EyeInTheSkyIsInRegion(0, 5));

		// The hotseat flag is not stored: read without it, the names shift the rest of the stream.
		AsyncGameData wrong = new AsyncGameData();
		wrong.LoadFromBytes(Data.SaveToBytes(), false);
		Assert.False(wrong.m_LoadedSuccessfully && wrong.m_ZoneData.Length == copy.m_ZoneData.Length && wrong.m_ZoneData[0].m_NumSheep == copy.m_ZoneData[0].m_NumSheep);
	}

	// Knights no more than the lizards: the game asks first; sent anyway, they all fall and the lizards hold.
	[Fact]
	public void Rules_TooFewKnightsAgainstLizards()
	{
		GameLevelAsyncManager.LoadIntoHotseatAsyncGame(1, 2);
		WaitForBoard(null);
		ReplayLastRound();
		DefendZone("Start1");
		Attack("Start1", "Lizards1", 1);
		Assert.True(IsShown("AttackWithMoreKnightsPopup"));
		Click("AttackWithMoreKnightsPopupNo");
		Assert.Equal(MultiplayerAction.None, Zone("Start1").m_ChosenAction.m_Action);
		Click("Start1");
		Attack("Start1", "Lizards1", 1);
		Click("AttackWithMoreKnightsPopupYes");
		Assert.Equal(MultiplayerAction.Attack, Zone("Start1").m_ChosenAction.m_Action);
		EndTurn();
		ReplayLastRound();
		DefendZone("Start2");
		ChooseAction("Start2", "MineButton");
		EndTurn();

		Assert.Equal(-1, Zone("Lizards1").m_OwnerID);
		Assert.Equal(0, Zone("Lizards1").m_NumSheep);
		Assert.Equal(AsyncGameData.STARTING_KNIGHTS - 1, Data.m_Players[0].m_Knights);
	}

	// Two rounds of a 2-player hotseat game from the lobby, then the game comes back from its saved bytes.
	[Fact]
	public void Hotseat_TwoRoundsFromTheLobby()
	{
		PlayRoundZero();

		// Round 1: player 1 defends both provinces, trains and mines; player 2 holds Start2 with a Ballista
		// and keeps building.
		ReplayLastRound();
		DefendZone("Start1");
		DefendZone("Lizards1");
		ChooseAction("Start1", "TrainButton");
		ChooseAction("Lizards1", "MineButton");
		int lizards1Gold = Zone("Lizards1").m_NumGold;
		EndTurn();
		ReplayLastRound();
		DefendZone("Start2", 0);
		Assert.True(IsShown("EndTurnButton"));
		EndTurn();

		// Back in the lobby later: the saved game is resumed from its bytes.
		GameLevelAsyncManager.m_AsyncGameData = null;
		OpenMainMenu();
		Click("MultiplayerButton");
		EngineHost.RunFrames(3);
		Assert.Equal("3", ((GameCenterMultiplayerGameGUI)UnityEngine.Object.FindObjectOfType(typeof(GameCenterMultiplayerGameGUI))).m_RoundNumLabel.text);
		Click("LoadGameButton");
		GameLevelAsyncManager board = WaitForBoard(null);

		Assert.Equal(2, Data.GameRound);
		Assert.Equal(0, Data.m_CurrentPlayerIndex);
		Assert.Equal(0, Zone("Lizards1").m_OwnerID);
		Assert.True(Zone("Start2").HasGoldMine);
		Assert.Equal(MultiplayerAction.None, Zone("Start2").m_ChosenAction.m_Action);
		Assert.Equal(3, Data.m_Players[0].m_Knights);
		Assert.Equal(lizards1Gold + board.m_GoldToGainOnMine, Zone("Lizards1").m_NumGold);
		Assert.Equal(s_LastLives, Zone("Start2").m_NumSheep);
		Assert.True(Data.m_Players[1].m_Score >= Constants.SCORE_ASYNC_BUILDING_COMPLETE);
		Assert.Equal(MultiplayerPhase.ReadyToViewActions, board.m_CurrentPhase);
		Assert.Equal("3 / 10", AsyncReferenceHelper.m_Instance.m_CurrentRoundLabel.text);
	}
}
