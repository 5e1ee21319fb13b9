using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GameplayTests
{
	public GameplayTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
		// Static events and statics of the level survive the world reset: start each test clean.
		foreach (Type t in new[] { typeof(GameControl), typeof(Unit), typeof(UnitCreep), typeof(UnitTower), typeof(SpawnManager) })
			foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				if (typeof(Delegate).IsAssignableFrom(f.FieldType))
					f.SetValue(null, null);
		UInGUI.CurrentBuildMode = UInGUI._BuildMode.PointNBuild;
		GameplayScenes.Register();
	}

	static GameObject Find(string a_Path)
	{
		GameObject go = EngineHost.Find(a_Path);
		Assert.NotNull(go);
		return go;
	}

	static void LoadLevel()
	{
		EngineHost.LoadScene(GameplayScenes.LEVEL_SCENE);
		EngineHost.RunFrames(2);
	}

	// Taps the level where a world position shows on screen.
	static void Tap(Vector3 a_World)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(a_World);
		Input.SetMouse(screen, true);
		EngineHost.Step();
		Input.SetMouse(screen, false);
		EngineHost.Step();
	}

	static UnitTower BuildAt(string a_Button, int a_Node)
	{
		int before = UnitTower.s_Built.Count;
		Node node = BuildManager.buildManager.platforms[0].GetNodeFromIndex(a_Node);
		Tap(node.pos);
		EngineHost.Click(Find(a_Button));
		EngineHost.Step();
		return UnitTower.s_Built.Count > before ? UnitTower.s_Built[UnitTower.s_Built.Count - 1] : null;
	}

	[Fact]
	public void P6_BuildTowersAndWalls()
	{
		LoadLevel();
		// Two towers on four buttons, empty ones hidden: the towers sit on the right.
		Assert.False(Find("BuildButton1").activeSelf);
		Assert.Equal("Ballista", Find("BuildButton2").GetComponent<ButtonTowerTemplate>().MatchingUnitTower.UnitName);

		UnitTower tower = BuildAt("BuildButton2", 0);
		Assert.NotNull(tower);
		Assert.Equal(150, GameControl.GetResourceVal(0));
		Assert.Equal(BuildManager.buildManager.platforms[0].GetNodeFromIndex(0).pos, tower.transform.position);
		EngineHost.RunSeconds(1);
		Assert.True(tower.IsBuilt());

		// Walls cost 10 gold and 5 mana shards: the button turns off once the shards run short.
		GameObject wallButton = Find("WallButton");
		for (int i = 1; i <= 4; i++)
		{
			Assert.True(wallButton.collider.enabled);
			Assert.NotNull(BuildAt("WallButton", i));
		}
		Assert.Equal(0, GameControl.GetResourceVal(1));
		Assert.False(wallButton.collider.enabled);
	}

	[Fact]
	public void P7_WavesSpawnPerSubWave()
	{
		LoadLevel();
		Assert.Equal(_GameState.Idle, GameControl.gameState);
		EngineHost.Click(Find("SpawnButton"));
		Assert.Equal(_GameState.Started, GameControl.gameState);
		Assert.Equal(1, SpawnManager.GetCurrentWave());
		EngineHost.RunSeconds(0.6f);
		Assert.Single(UnitCreep.s_Active);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(2, UnitCreep.s_Active.Count);
	}

	[Fact]
	public void P11_FastForwardSetsGameSpeed()
	{
		LoadLevel();
		GameObject ff = Find("FastForwardButton");
		EngineHost.Click(ff);
		Assert.Equal(2f, Time.timeScale);
		Assert.True(Find("FastForwardButton/x2").activeSelf);
		EngineHost.Click(ff);
		Assert.Equal(3f, Time.timeScale);
		EngineHost.Click(ff);
		Assert.Equal(1f, Time.timeScale);
	}
}
