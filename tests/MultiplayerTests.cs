using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Jobs M1-M11: the hotseat multiplayer board, its lobby, its popups and its saved games.
public class MultiplayerTests
{
	static bool s_Registered;

	public MultiplayerTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		if (!s_Registered)
		{
			SceneBuilders.RegisterAll();
			s_Registered = true;
		}
		GameLevelAsyncManager.m_AsyncGameData = null;
		GameLevelAsyncManager.m_CurrentGCMatch = null;
		GameLevelAsyncManager.m_CurrentJALVIBEXGame = null;
		GameLevelAsyncManager.m_DoHotseatGame = false;
		GameLevelAsyncManager.m_NumRoundsForGame = 0;
		MultiplayerTutorialManager.m_ShouldShowMultiplayerTutorial = false;
		Time.timeScale = 1.0f;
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
		EngineHost.RunFrames(2);
	}

	// The main menu up, with the multiplayer lobby in it.
	static void OpenMainMenu()
	{
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 600));
		EngineHost.RunFrames(10);
	}

	static void WaitForBoard(string a_Scene)
	{
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == a_Scene && Board != null, 900), "board " + a_Scene + " not loaded");
		EngineHost.RunFrames(5);
	}

	static void NewHotseatGameFromLobby(string a_PlayersCheckbox)
	{
		OpenMainMenu();
		Click("MultiplayerButton");
		Click("NewGameButton");
		Click(a_PlayersCheckbox);
		Click("StartGameButton");
	}

	// The start of a turn: view the replay of last round, read the summary, start defending.
	static void ReplayLastRound()
	{
		Click("ViewActionsPopupOK");
		Assert.True(EngineHost.RunUntil(() => Board.m_CurrentPhase == MultiplayerPhase.ReadyToDefendZones, 3000));
		if (EngineHost.Find("RoundSummaryPopup").activeInHierarchy)
		{
			Click("RoundSummaryPopupOK");
		}
		Click("TimeToDefendPopupOK");
		Assert.Equal(MultiplayerPhase.DefendingZones, Board.m_CurrentPhase);
	}

	// Tap a province to defend it, pick the first tower if asked, play its level out through the score screen.
	static void DefendZone(string a_Zone)
	{
		Click(a_Zone);
		if (EngineHost.Find("AsyncTowerSelect").activeInHierarchy)
		{
			GameplayScenesHelpers.PickFirstTower();
			Click("AsyncTowerNextButton");
		}
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == MultiplayerScenes.ZONE_LEVEL, 900));
		GameplayScenesHelpers.FinishLevelAndContinue();
		WaitForBoard(Constants.SCENE_ASYNC_2PLAYER);
	}

	static void ChooseAction(string a_Zone, params string[] a_Buttons)
	{
		Click(a_Zone);
		foreach (string button in a_Buttons)
		{
			Click(button);
		}
	}

	static void Attack(string a_From, string a_Target, int a_Knights)
	{
		Click(a_From);
		Click("AttackButton");
		if (EngineHost.Find("TimeToAttackTargetPopup").activeInHierarchy)
		{
			Click("TimeToAttackTargetPopupOK");
		}
		Click(a_Target);
		for (int i = 1; i < a_Knights; i++)
		{
			Click("IncreaseKnightsButton");
		}
		Click("AttackConfirmButton");
	}

	static void EndTurn()
	{
		Click("EndTurnButton");
		WaitForBoard(Constants.SCENE_ASYNC_2PLAYER);
	}

	static AsyncZoneData Zone(string a_Name)
	{
		return EngineHost.Find(a_Name).GetComponent<MultiplayerZone>().LiveRoundZoneData;
	}
	#endregion
}
