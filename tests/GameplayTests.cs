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
		TutorialHelper.SkipSinglePlayerTutorial = true;
		TutorialManager.m_IsShowingTutorial = false;
		LevelSelectScreenManager.m_LevelToLoad = null;
		JALVIBEXApplication.levelToLoadAfterBlank = null;
		LevelSelectScreenManager.m_IsLevelHard = false;
		TowerSelectScreenManager.Towers = null;
		ItemSelectScreenManager.Items = null;
		SiegecraftTDGameSave.m_DoLoadFromSave = false;
		GameLevelAsyncManager.m_AsyncGameData = null;
		VoteTaker.m_Done = true;
		AdventureFrameworkHelper.m_IsShowingDialogue = false;
		SiegecraftTDGameSave.ClearGameSave();
		EngineHost.RegisterScene(MENU_SCENE, BuildMenu);
		GameplayScenes.Register();
	}

	const string MENU_SCENE = "GameplayMenuTest";
	static GameplayScenes.MenuParts s_Menu;

	// The campaign part of the main menu as the menu scene holds it, with the music, popup and
	// main-menu manager around it.
	static void BuildMenu()
	{
		GameObject root = new GameObject("UI Root");
		// The start scene's persistent object runs the delayed level loads.
		new GameObject("PersistentScript").AddComponent<PersistentScript>();
		GameplayScenes.Fill(new GameObject("Popup").AddComponent<PopupMessageManager>());
		s_Menu = GameplayScenes.AddLevelSelect(root);
		MainMenuScreenManager main = new GameObject("MainMenu").AddComponent<MainMenuScreenManager>();
		main.m_3DCamera = new GameObject("MenuCamera").AddComponent<Camera>();
		main.m_LevelSelectParent = s_Menu.m_LevelSelectParent;
		main.m_SettingsScreenManager = s_Menu.m_SettingsScreenManager;
		main.m_TowerSelectScreenManager = s_Menu.m_TowerSelectScreenManager;
		main.m_ItemSelectScreenManager = s_Menu.m_ItemSelectScreenManager;
	}

	static void Play()
	{
		EngineHost.LoadScene(MENU_SCENE);
		EngineHost.RunFrames(2);
		SecurePlayerPrefsiCloud.SetString("PlayerHasClickedPlay", "yes");
		EngineHost.Find("MainMenu").SendMessage("PlayOnClick");
		EngineHost.RunFrames(2);
	}

	static LevelLoadData Level(int a_Index)
	{
		return Find("Level" + a_Index + "/LevelButton").GetComponent<LevelSelection>().m_LevelLoadData;
	}

	static GameObject Child(GameObject a_Parent, string a_Name)
	{
		for (int i = 0; i < a_Parent.transform.childCount; i++)
			if (a_Parent.transform.GetChild(i).name == a_Name)
				return a_Parent.transform.GetChild(i).gameObject;
		throw new Exception("no child " + a_Name);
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

	internal static UnitTower BuildAt(string a_Button, int a_Node)
	{
		int before = UnitTower.s_Built.Count;
		Node node = BuildManager.buildManager.platforms[0].GetNodeFromIndex(a_Node);
		Program.Tap(node.pos);
		EngineHost.Click(Find(a_Button));
		EngineHost.Step();
		return UnitTower.s_Built.Count > before ? UnitTower.s_Built[UnitTower.s_Built.Count - 1] : null;
	}

	[Fact]
	public void P6_BuildTowersAndWalls()
	{
		// A new player with a Ballista gets the tutorial, which locks tower picking; Skip gives it back.
		TutorialHelper.SkipSinglePlayerTutorial = false;
		LoadLevel();
		Assert.False(Find("BuildButton2").collider.enabled);
		EngineHost.Click(Find("TutorialSkip"));
		Assert.True(TutorialHelper.SkipSinglePlayerTutorial);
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
		// The wave popup counts from one and goes on a tap; the arrow points down the path.
		Assert.True(Find("WavePopup").activeSelf);
		Assert.Equal("1", Find("WavePopup").GetComponent<UILabel>().text);
		Assert.True(Find("PathArrow").activeSelf);
		Input.SetMouse(Vector3.zero, true);
		EngineHost.Step();
		Input.SetMouse(Vector3.zero, false);
		Assert.False(Find("WavePopup").activeSelf);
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

	[Fact]
	public void P8_LeaksCostLivesAndBreakTheGate()
	{
		LoadLevel();
		GameObject gate = Find("Gate");
		Assert.True(Find("Gate/DoorFull").activeSelf);
		EngineHost.Click(Find("SpawnButton"));
		// No towers: both creeps of the first wave walk the 40 units of path and score.
		Assert.True(EngineHost.RunUntil(() => GameControl.GetPlayerLife() == 8, 600));
		Assert.True(Find("Gate/DoorBroken").activeSelf);
		Assert.True(Find("Gate/Bit0").activeSelf);
		Assert.Equal(14f, SuperWeaponManager.GetCurrentProgress());

		// The next wave comes on its own once the first is cleared; a tower kills its creeps.
		UnitTower tower = BuildAt("BuildButton2", 1);
		int goldAfterBuild = GameControl.GetResourceVal(0);
		Assert.True(EngineHost.RunUntil(() => SpawnManager.GetCurrentWave() == 3, 900));
		Assert.True(GameControl.GetPlayerLife() >= 5);
		// Kill rewards on top of the 20 gold for clearing the wave.
		Assert.True(GameControl.GetResourceVal(0) > goldAfterBuild + 20);
	}

	[Fact]
	public void P9_SuperWeaponKillsEveryCreep()
	{
		LoadLevel();
		// No towers: the three creeps of the first wave leak, and three leaks fill the bar.
		SuperWeaponManager manager = Find("SuperWeapon").GetComponent<SuperWeaponManager>();
		EngineHost.Click(Find("SpawnButton"));
		Assert.True(EngineHost.RunUntil(() => manager.IsReadyToUse(), 600));
		Assert.True(Find("SuperWeapon/SuperWeaponButton").GetComponent<UIButtonColor>().enabled);
		Assert.True(EngineHost.RunUntil(() => UnitCreep.s_Active.Count == 2, 300));
		EngineHost.Click(Find("SuperWeapon/SuperWeaponButton"));
		EngineHost.Step();
		Assert.Empty(UnitCreep.s_Active);
		Assert.Equal(0f, SuperWeaponManager.GetCurrentProgress());
		Assert.True(SuperWeaponManager.HasWeaponBeenUsed);
		Assert.False(Find("SuperWeapon/SuperWeaponButton").GetComponent<UIButtonColor>().enabled);
	}

	[Fact]
	public void P12_CameraOrbitZoomAndReset()
	{
		LoadLevel();
		Transform cam = Camera.main.transform;
		Vector3 start = cam.position;
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Began });
		EngineHost.Step();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(200, 100), phase = TouchPhase.Moved });
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.RunFrames(3);
		Assert.True((cam.position - start).magnitude > 1f);
		Assert.True(cam.GetComponent<CameraControl>().RotateTotalMovement > 1f);

		Vector3 beforeZoom = cam.position;
		float distance = (cam.position - Find("CameraTarget").transform.position).magnitude;
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Began }, new Touch { fingerId = 1, position = new Vector2(150, 100), phase = TouchPhase.Began });
		EngineHost.Step();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(50, 100), phase = TouchPhase.Moved }, new Touch { fingerId = 1, position = new Vector2(250, 100), phase = TouchPhase.Moved });
		EngineHost.Step();
		Input.SetTouches();
		EngineHost.RunFrames(3);
		Assert.True((cam.position - Find("CameraTarget").transform.position).magnitude < distance);

		CameraControl.m_CameraResetPosition = CameraControl.CameraResetPosition.TopDown;
		EngineHost.Click(Find("ResetCameraButton"));
		Assert.Equal(Find("TopDownPreset").transform.position, cam.position);
	}

	[Fact]
	public void P17_SinglePlayerTutorial()
	{
		TutorialHelper.SkipSinglePlayerTutorial = false;
		LoadLevel();
		Assert.True(TutorialManager.m_IsShowingTutorial);
		Assert.True(Find("Tutorial/TutorialStage0/Step0").activeInHierarchy);
		// Tower picking is locked and the Ballista and Crossbow buttons greyed.
		Assert.False(Find("BuildButton2").collider.enabled);
		Assert.NotEqual(Color.white, Find("BuildButton2/Icon").GetComponent<UISlicedSprite>().color);

		EngineHost.Click(Find("Tutorial/TutorialStage0/Step0/TutorialNext0"));
		Assert.True(Find("Tutorial/TutorialStage0/Step1").activeInHierarchy);
		Assert.True(Find("BuildButton2").collider.enabled);
		// Step 1 greys every build button but the Ballista's.
		Assert.Equal(Color.white, Find("BuildButton2/Icon").GetComponent<UISlicedSprite>().color);
		Assert.NotEqual(Color.white, Find("BuildButton3/Icon").GetComponent<UISlicedSprite>().color);
		Assert.True(Find("Tutorial/TutorialStage0/Step1/Highlight2").activeSelf);
		Assert.False(Find("Tutorial/TutorialStage0/Step1/Highlight3").activeSelf);

		EngineHost.Click(Find("Tutorial/TutorialStage0/Step1/TutorialNext1"));
		Assert.True(Find("Tutorial/TutorialStage1").activeInHierarchy);
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(100, 100), phase = TouchPhase.Began });
		EngineHost.Step();
		Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(300, 100), phase = TouchPhase.Moved });
		EngineHost.Step();
		Input.SetTouches();
		Assert.True(EngineHost.RunUntil(() => !TutorialManager.m_IsShowingTutorial, 120));
		Assert.True(TutorialHelper.SinglePlayerTutorialHasBeenViewed);

		// Viewed: the next level starts without it.
		LoadLevel();
		Assert.False(TutorialManager.m_IsShowingTutorial);
		Assert.Null(EngineHost.Find("Tutorial"));
	}

	[Fact]
	public void P18_TeslaShotAndChainLightning()
	{
		LoadLevel();
		UnitTower mystic = TowerPrefabManager.GetTowerOfType(SiegecraftTowerType.Mystic);
		Platform platform = BuildManager.buildManager.platforms[0];
		UnitTower tower = BuildManager.BuildTower(mystic, platform, platform.GetNodeFromIndex(5));
		EngineHost.Click(Find("SpawnButton"));
		Assert.True(EngineHost.RunUntil(() => UnitCreep.s_Active.Count > 0 && UnitCreep.s_Active[0].HP < UnitCreep.s_Active[0].GetFullHP(), 300));
		TeslaShootObject bolt = UnityEngine.Object.FindObjectOfType(typeof(TeslaShootObject)) as TeslaShootObject;
		Assert.NotNull(bolt);
		Assert.Equal(tower.transform.position, bolt.transform.position);
		Assert.True(bolt.transform.localScale.x > 0.5f);

		TeslaLightningManager.CreateLightning(Vector3.zero, new Vector3(0, 0, 12), 0.5f);
		Transform chain = Find("TeslaLightningManager/LightningParent").transform;
		Assert.Equal(3, chain.childCount);
		// The pieces run from the first point towards the second.
		Assert.True(Vector3.Distance(new Vector3(0, 0, 7), chain.GetChild(2).position) < 0.01f);
		EngineHost.RunSeconds(0.7f);
		Assert.Null(EngineHost.Find("TeslaLightningManager/LightningParent"));
	}

	[Fact]
	public void P10_PauseMenuAndOptions()
	{
		LoadLevel();
		EngineHost.Click(Find("SpawnButton"));
		UInGUI gui = Find("HUD").GetComponent<UInGUI>();

		// One tap sends OnPress and OnClick: the game pauses once, and the next tap resumes it.
		EngineHost.Click(Find("PauseButton"));
		Assert.True(gui.IsGamePaused);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("PauseButton/Play").activeSelf);
		float gameTime = Time.time;
		EngineHost.RunFrames(5);
		Assert.Equal(gameTime, Time.time);
		EngineHost.Click(Find("PauseButton"));
		Assert.Equal(1f, Time.timeScale);

		EngineHost.Step();
		EngineHost.Click(Find("InGameMenuButton"));
		Assert.True(gui.IsMenuOpen);
		Assert.Equal(0f, Time.timeScale);
		EngineHost.Step();
		EngineHost.Click(Find("InGameMenu/Options/CameraTop"));
		Assert.Equal(CameraControl.CameraResetPosition.TopDown, CameraControl.m_CameraResetPosition);
		EngineHost.Click(Find("InGameMenu/Options/PointNBuild"));
		Assert.Equal(UInGUI._BuildMode.TowerNPosition, UInGUI.CurrentBuildMode);
		Assert.True(Find("InGameMenu/Options/TowerNPosition").activeSelf);
		EngineHost.Click(Find("InGameMenu/Options/AlwaysShowGrid"));
		Assert.True(GameControl.AlwaysShowGridMask);

		EngineHost.Step();
		EngineHost.Click(Find("InGameMenu/ResumeButton"));
		Assert.False(gui.IsMenuOpen);
		Assert.False(Find("InGameMenu").activeSelf);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void P19_EffectsRunOnTheGameClock()
	{
		LoadLevel();
		GameObject effectObject = new GameObject("HitEffect");
		scrParticleEffect effect = effectObject.AddComponent<scrParticleEffect>();
		GameObject emitterObject = new GameObject("Sparks");
		emitterObject.transform.parent = effectObject.transform;
		GameObject prop = new GameObject("Crater");
		prop.transform.parent = effectObject.transform;
		prop.SetActive(false);
		effect.emittersOneShot = new ParticleEmitter[] { emitterObject.AddComponent<ParticleEmitter>() };
		effect.emittersOneShotDelay = new float[] { 0.2f };
		effect.emittersTimed = new ParticleEmitter[0];
		effect.emittersTimedDelay = effect.emittersTimedLength = new float[0];
		effect.groundSplatters = new scrGroundSplatter[0];
		effect.groundSplattersDelay = new float[0];
		effect.groundSplattersPersist = new bool[0];
		effect.propObjects = new GameObject[] { prop };
		effect.propObjectsDelay = new float[] { 0.1f };
		effect.propObjectsLength = new float[] { 0.3f };
		effect.sfxIndex = new int[0];
		effect.sfxDelay = new float[0];
		EngineHost.Step();

		effect.TriggerEffect(effectObject);
		EngineHost.RunSeconds(0.15f);
		Assert.True(prop.activeSelf);
		Assert.True(effect.emittersOneShotDelay[0] > 0);
		EngineHost.RunSeconds(0.1f);
		Assert.True(effect.emittersOneShotDelay[0] < 0);
		Assert.True(effect.emittersOneShot[0].particleCount > 0);
		// Paused, the effect waits; resumed, it ends and resets to its authored delays.
		scrTimeKeeper.Instance.PauseTime();
		EngineHost.RunSeconds(1f);
		Assert.True(prop.activeSelf);
		scrTimeKeeper.Instance.ResumeTime();
		EngineHost.RunSeconds(0.5f);
		Assert.False(prop.activeSelf);
		Assert.Equal(0.2f, effect.emittersOneShotDelay[0]);
		Assert.Equal(0.1f, effect.propObjectsDelay[0]);

		// A score floater rises, fades and is destroyed; its hidden template stays.
		GameObject template = new GameObject("Floater");
		template.AddComponent<UILabel>();
		scrTextFloater floaterTemplate = template.AddComponent<scrTextFloater>();
		Assert.False(template.activeSelf);
		floaterTemplate.NewScoreFloater(Vector3.zero, 1500, Camera.main);
		scrTextFloater floater = UnityEngine.Object.FindObjectsOfType(typeof(scrTextFloater)).Cast<scrTextFloater>().Single();
		Assert.Equal("1,500", floater.textField.text);
		float startY = floater.transform.position.y;
		EngineHost.RunSeconds(0.75f);
		Assert.True(floater.transform.position.y > startY);
		Assert.True(floater.textField.color.a < 1f);
		EngineHost.RunSeconds(0.5f);
		Assert.True(floater == null);
		Assert.NotNull(EngineHost.Find("Floater"));
	}

	[Fact]
	public void P20_MeshCombineAndScreenshot()
	{
		LoadLevel();
		GameObject root = new GameObject("Scenery");
		MeshFilter[] filters = new MeshFilter[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject rock = new GameObject("Rock" + i);
			rock.transform.parent = root.transform;
			filters[i] = rock.AddComponent<MeshFilter>();
			Mesh mesh = new Mesh();
			mesh.name = "Rock" + i;
			mesh.vertices = new Vector3[] { Vector3.zero, Vector3.right, Vector3.up };
			mesh.uv = new Vector2[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1) };
			mesh.triangles = new int[] { 0, 1, 2 };
			filters[i].sharedMesh = mesh;
			Material material = new Material(Shader.Find("Diffuse"));
			material.mainTexture = new Texture2D(64, 64);
			rock.AddComponent<MeshRenderer>().sharedMaterial = material;
		}
		MeshCombiner combiner = root.AddComponent<MeshCombiner>();
		combiner.m_CombineRoots = new GameObject[] { root };
		combiner.m_CombinedMatLow = new Material(Shader.Find("Diffuse"));
		combiner.m_CombinedMatHigh = new Material(Shader.Find("Diffuse"));
		combiner.CloneAndAtlasMeshes();
		Material combined = filters[0].renderer.sharedMaterial;
		Assert.Same(combined, filters[1].renderer.sharedMaterial);
		Assert.NotNull(combined.mainTexture);
		// Each mesh's uvs now point into its own part of the atlas.
		Assert.True(filters[0].sharedMesh.uv[2].x <= 1f && filters[0].sharedMesh.uv[2] != filters[1].sharedMesh.uv[2]);
		Assert.StartsWith("jalvibex_", filters[0].sharedMesh.name);

		GameObject shots = new GameObject("Screenshots");
		ScreenshotTaker taker = shots.AddComponent<ScreenshotTaker>();
		taker.m_SSCamera = Camera.main;
		string path = System.IO.Path.Combine(Application.persistentDataPath, "shot.png");
		byte[] png = taker.SaveScreenshot(path);
		Assert.True(System.IO.File.Exists(path));
		Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, png.Take(4).ToArray());
	}

	[Fact]
	public void P21_MusicAndSoundsFollowTheSettings()
	{
		SceneBuilders.RegisterAll();
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 100));
		EngineHost.RunFrames(5);
		LevelMusicManager mm = scrAudioSequencer.Instance.mm;
		Assert.Same(mm.menuMusic, mm.m_MusicSource.clip);

		// The settings screen: music at half, sounds at a quarter and muted.
		EngineHost.Click(Find("SettingsButton"));
		EngineHost.Step();
		EngineHost.Click(Find("SettingsPanel/MusicVolume2"));
		Assert.Equal(0.5f, AudioHelper.MusicVolume);
		Assert.Equal(0.5f, mm.volume);
		EngineHost.Click(Find("SettingsPanel/SoundVolume1"));
		EngineHost.Click(Find("SettingsPanel/SoundMute"));
		Assert.Equal(0.25f, AudioHelper.SFXVolume);
		Assert.True(AudioHelper.SFXIsMuted);

		// The level's sounds follow them; its music takes over once the menu music has faded.
		scrAudioSequencer.Instance.PlayLevelMusic();
		LoadLevel();
		scrAudioMute sounds = Find("LevelSounds").GetComponent<scrAudioMute>();
		Assert.True(sounds.sources[0].mute);
		sounds.PlaySFX(1);
		Assert.Equal(0.125f, sounds.sources[0].volume);
		Assert.True(EngineHost.RunUntil(() => mm.m_MusicSource.clip == mm.actionMusic[0], 90));

		// The game-over panel quietens the music; back in the menu through the score screen's Continue, the theme plays
		// at full volume.
		EngineHost.Click(Find("SpawnButton"));
		Assert.True(EngineHost.RunUntil(() => Find("FinishButton").activeSelf, 3000));
		Assert.Equal(0.25f, mm.TargetVolume);
		EngineHost.Click(Find("FinishButton"));
		EngineHost.RunSeconds(1.5f);
		EngineHost.Click(Find("ScoreScreen/ContinueButtonParent/ContinueButton"));
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 100));
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(1f, mm.TargetVolume);
		Assert.Same(mm.menuMusic, mm.m_MusicSource.clip);
	}

	[Fact]
	public void ExperienceThresholdsUnlockTowersAndItems()
	{
		GameplayScenes.AddCampaignManagers(null);
		int from = 0, to = 0;
		System.Collections.Generic.List<SiegecraftTowerType> towers = null;
		System.Collections.Generic.List<ItemType> items = null;
		Action<int, int, System.Collections.Generic.List<SiegecraftTowerType>, System.Collections.Generic.List<ItemType>> onLevelUp = (a, b, t, i) => { from = a; to = b; towers = t; items = i; };
		ExperienceManager.PlayerLeveledUp += onLevelUp;
		try
		{
			Assert.Equal(1, ExperienceManager.CurrentLevel);
			Assert.True(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.Ballista));
			Assert.False(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.PotOfOil));
			ExperienceManager.CurrentExperience = 99;
			Assert.Equal(0, to);
			// 350 passes the 100 and 300 totals but not 600: two levels at once.
			ExperienceManager.CurrentExperience = 350;
			Assert.Equal(1, from);
			Assert.Equal(3, to);
			Assert.Equal(new[] { SiegecraftTowerType.PotOfOil, SiegecraftTowerType.Catapult }, towers);
			Assert.Equal(new[] { ItemType.HoneyPot, ItemType.FireWall }, items);
			Assert.True(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.Catapult));
			Assert.False(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.Mystic));
			Assert.True(ExperienceManager.IsItemTypeUnlocked(ItemType.FireWall));
			Assert.Equal(100f, ExperienceManager.GetMinExperienceForLevel(2));
			Assert.Equal(300f, ExperienceManager.GetMaxExperienceForLevel(2));
			// The level below the top ends at the sum of all thresholds, where the top level begins.
			Assert.Equal(600f, ExperienceManager.GetMaxExperienceForLevel(3));
			Assert.Equal(600f, ExperienceManager.GetMinExperienceForLevel(4));
			// Past the last threshold the level stops at the top.
			ExperienceManager.CurrentExperience = 5000;
			Assert.Equal(4, ExperienceManager.CurrentLevel);
			Assert.True(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.Mystic));
		}
		finally
		{
			ExperienceManager.PlayerLeveledUp -= onLevelUp;
		}
	}

	[Fact]
	public void P1_LevelMapUnlocksAndPerfectIcons()
	{
		EngineHost.LoadScene(MENU_SCENE);
		Level(1).LevelIsComplete = true;
		Level(1).LevelIsCompletePerfectEasy = true;
		Play();
		Assert.True(Find("LevelSelect").activeSelf);
		Assert.True(Find("Level1").activeSelf);
		Assert.True(Find("Level1Icons/EasyPerfect").activeSelf);
		Assert.Equal("Border Gate", Find("Level1Icons/LevelName").GetComponent<UILabel>().text);
		Assert.False(Find("Level1Icons/HardPerfect").activeSelf);
		// Level 2 is open and new: its path fades in step by step, once.
		Assert.True(Find("Level2").activeSelf);
		Assert.True(Level(2).LevelHasBeenSeen);
		Assert.False(Find("Level2Path/Step1").activeSelf);
		EngineHost.RunSeconds(1.5f);
		Assert.True(Find("Level2Path/Step1").activeSelf);
		Assert.False(Find("Level3").activeSelf);
		Assert.False(Find("Level3Icons/LevelName").activeSelf);
	}

	[Fact]
	public void P2_PickALevel()
	{
		Play();
		EngineHost.Click(Find("Level1/LevelButton"));
		Assert.True(Find("Difficulty").activeSelf);
		EngineHost.Click(Find("Difficulty/HardButton"));
		Assert.Same(Level(1), LevelSelectScreenManager.m_LevelToLoad);
		Assert.True(LevelSelectScreenManager.m_IsLevelHard);
		Assert.False(Find("LevelSelect").activeSelf);
		Assert.True(Find("TowerSelect").activeSelf);
	}

	static void OpenTowerScreen()
	{
		Play();
		EngineHost.Click(Find("Level1/LevelButton"));
		EngineHost.Click(Find("Difficulty/EasyButton"));
		EngineHost.Step();
	}

	static GameObject TowerCard(string a_Name)
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(TowerSelection)).Cast<TowerSelection>().Single(t => t.Tower.UnitName == a_Name).gameObject;
	}

	[Fact]
	public void P3_ChooseTowers()
	{
		OpenTowerScreen();
		TowerSelectScreenManager screen = s_Menu.m_TowerSelectScreenManager;
		Color nextColour = screen.m_NextWidgets[0].color;
		Assert.NotEqual(Color.white, nextColour);
		// Locked until the player levels up.
		Assert.True(Child(TowerCard("Catapult"), "Locked").activeSelf);
		Assert.False(Child(TowerCard("Crossbow"), "Locked").activeSelf);
		EngineHost.Click(Child(TowerCard("Catapult"), "ChooseButton"));
		Assert.True(screen.m_ChosenTowerIcons[0].IsEmpty);

		EngineHost.Click(Child(TowerCard("Crossbow"), "ChooseButton"));
		EngineHost.Click(Child(TowerCard("Ballista"), "ChooseButton"));
		Assert.Equal("30", screen.m_ChosenTowerIcons[0].m_CostLabel.text);
		Assert.Equal("50", screen.m_ChosenTowerIcons[1].m_CostLabel.text);
		Assert.Equal(Color.white, screen.m_NextWidgets[0].color);
		// Taking out the first shifts the second left.
		EngineHost.Click(Find("ChosenTower0/SlotButton"));
		Assert.Equal("Ballista", screen.m_ChosenTowerIcons[0].SelectedTower.Tower.UnitName);
		Assert.True(screen.m_ChosenTowerIcons[1].IsEmpty);
		EngineHost.Click(Find("ChosenTower0/SlotButton"));
		Assert.Equal(nextColour, screen.m_NextWidgets[0].color);
	}

	[Fact]
	public void P4_StartALevelWithTheChosenTowers()
	{
		OpenTowerScreen();
		EngineHost.Click(Find("TowerNextButton"));
		Assert.True(PopupMessageManager.IsPopupVisible());
		Assert.Equal(I18nManager.GetTranslatedString("NeedOneTower"), Find("Popup").GetComponent<PopupMessageManager>().m_BodyLabel.text);
		PopupMessageManager.HidePopup();

		EngineHost.Click(Child(TowerCard("Crossbow"), "ChooseButton"));
		EngineHost.Click(Child(TowerCard("Ballista"), "ChooseButton"));
		EngineHost.Click(Find("TowerNextButton"));
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.levelToLoadAfterBlank != null));
		Assert.Equal(new[] { "Crossbow", "Ballista" }, TowerSelectScreenManager.Towers.Select(t => t.UnitName));
		Assert.Equal("Level1-1", JALVIBEXApplication.levelToLoadAfterBlank);
		// The level the blank scene goes on to builds with those towers.
		LoadLevel();
		Assert.Equal(new[] { "Crossbow", "Ballista" }, BuildManager.GetTowerList().Select(t => t.UnitName));
		Assert.Equal("Crossbow", Find("BuildButton2").GetComponent<ButtonTowerTemplate>().MatchingUnitTower.UnitName);
	}

	[Fact]
	public void P5_ItemsStayLockedWithoutCheats()
	{
		bool cheats = jalvibexBuildHelper.HasDefine("CHEATS_ENABLED");
		OpenTowerScreen();
		Find("TowerSelect").SetActive(false);
		Find("ItemSelect").SetActive(true);
		EngineHost.Step();
		ItemSelection item = UnityEngine.Object.FindObjectsOfType(typeof(ItemSelection)).Cast<ItemSelection>().First();
		Assert.Equal(!cheats, Child(item.gameObject, "Locked").activeSelf);
		EngineHost.Click(Child(item.gameObject, "ChooseButton"));
		Assert.Equal(!cheats, s_Menu.m_ItemSelectScreenManager.m_ChosenItemIcons[0].IsEmpty);
		EngineHost.Click(Find("ItemNextButton"));
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.levelToLoadAfterBlank != null));
		Assert.Equal(cheats ? 1 : 0, ItemSelectScreenManager.Items.Length);
		Assert.Equal("Level1-1", JALVIBEXApplication.levelToLoadAfterBlank);
	}

	static LevelLoadData FirstLevel()
	{
		LevelLoadData level = new LevelLoadData();
		level.m_SceneToLoad = "Level1-1";
		level.m_LevelNameTag = "Level.Name1";
		level.m_LevelID = 1;
		level.m_LevelIndex = 0;
		level.m_LevelsRequiredToUnlock = new LevelSelection[0];
		return level;
	}

	// Plays the first level until the game-over panel offers Finish, then opens the score screen.
	static void PlayToScoreScreen(params int[] a_TowerNodes)
	{
		PlayToScoreScreen(null, a_TowerNodes);
	}

	static void PlayToScoreScreen(Action a_BeforeSpawn, params int[] a_TowerNodes)
	{
		if (LevelSelectScreenManager.m_LevelToLoad == null)
			LevelSelectScreenManager.m_LevelToLoad = FirstLevel();
		LoadLevel();
		foreach (int node in a_TowerNodes)
			BuildAt("BuildButton2", node);
		if (a_BeforeSpawn != null)
			a_BeforeSpawn();
		EngineHost.Click(Find("SpawnButton"));
		Assert.True(EngineHost.RunUntil(() => GameControl.gameState == _GameState.Ended, 3000));
		// The panel's tweens play before Finish is offered.
		Assert.True(EngineHost.RunUntil(() => Find("FinishButton").activeSelf, 30));
		EngineHost.Click(Find("FinishButton"));
		EngineHost.Step();
	}

	[Fact]
	public void P22_UpgradeATower()
	{
		LevelSelectScreenManager.m_LevelToLoad = FirstLevel();
		PlayToScoreScreen(() =>
		{
			EngineHost.RunSeconds(1);
			UnitTower tower = UnitTower.s_Built.Single();
			// A tap on the built tower offers its upgrade; the upgrade takes its cost and raises its level.
			Assert.False(Find("UpgradeButton").activeSelf);
			Program.Tap(tower.transform.position);
			int gold = GameControl.GetResourceVal(0);
			EngineHost.Click(Find("UpgradeButton"));
			Assert.Equal(gold - 50, GameControl.GetResourceVal(0));
			EngineHost.RunSeconds(1);
			Assert.Equal(2, tower.GetLevel());
			Assert.Equal(1, StatTracker.m_Instance.m_NumTowerUpgrades);
		}, 0);
		Assert.Equal("+100", Find("ScoreScreen/NumTowersUpgradedScoreLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void P13_GameOverAndScore()
	{
		// No towers: ten of the twelve creeps get through, the last life goes in the third wave and the game is lost.
		PlayToScoreScreen();
		Assert.False(StatTracker.m_Instance.m_GameWon);
		Assert.True(Find("GameCompletePanel/Failure").activeSelf);
		Assert.False(Find("GameCompletePanel/Victory").activeSelf);
		Assert.True(Find("ScoreScreen/Root").activeSelf);
		Assert.Equal(0, GameControl.GetPlayerLife());
		Assert.Equal(3, SpawnManager.GetCurrentWave());
		Assert.Equal(200 + 2 * 22, GameControl.GetResourceVal(0));
		// No lives, 244 gold x 5 + 20 shards x 50, no kills or builds, easy x 1; not complete.
		Assert.Equal(2220, LevelSelectScreenManager.m_LevelToLoad.LevelHighScore);
		Assert.True(Find("ScoreScreen/HighscoreSprite").activeSelf);
		Assert.False(FirstLevel().LevelIsComplete);
		Assert.False(SiegecraftTDGameSave.HasGameSave);
		// A loss earns only the share for the waves reached: 15 % of the first threshold, nothing for winning.
		Assert.Equal(15f, ExperienceManager.CurrentExperience, 3);
	}

	[Fact]
	public void P14_ExperienceFromTheScoreScreen()
	{
		int levelTo = 0;
		Action<int, int, System.Collections.Generic.List<SiegecraftTowerType>, System.Collections.Generic.List<ItemType>> onLevelUp = (a, b, t, i) => levelTo = b;
		ExperienceManager.PlayerLeveledUp += onLevelUp;
		try
		{
			// Towers on every node hold all waves: a perfect win is worth 105 % of the first threshold.
			PlayToScoreScreen(0, 1, 2, 3);
			Assert.Equal(10, GameControl.GetPlayerLife());
			Assert.True(FirstLevel().LevelIsCompletePerfectEasy);
			Assert.Equal(105f, ExperienceManager.CurrentExperience, 3);
			Assert.Equal(2, levelTo);
			Assert.True(ExperienceManager.IsTowerTypeUnlocked(SiegecraftTowerType.PotOfOil));
			Assert.True(Find("ScoreScreen/PerfectSprite").activeSelf);
			// Fireworks over the win: a copy every half second (and the template), not one a frame.
			Transform fireworks = Find("ScoreScreen/FireworksManager").transform;
			Assert.True(EngineHost.RunUntil(() => fireworks.childCount > 1, 90));
			EngineHost.RunSeconds(2f);
			Assert.InRange(fireworks.childCount, 5, 7);
		}
		finally
		{
			ExperienceManager.PlayerLeveledUp -= onLevelUp;
		}
	}

	[Fact]
	public void P15_ContinueOrReplay()
	{
		PlayToScoreScreen();
		EngineHost.RunSeconds(1.5f);
		EngineHost.Click(Find("ScoreScreen/ReplayButtonParent/ReplayButton"));
		Assert.Equal("Level1-1", JALVIBEXApplication.levelToLoadAfterBlank);
		EngineHost.Click(Find("ScoreScreen/ContinueButtonParent/ContinueButton"));
		Assert.Equal("scMainMenu", JALVIBEXApplication.levelToLoadAfterBlank);
		Assert.True(MainMenuScreenManager.m_LoadStraightToLevelSelect);
		MainMenuScreenManager.m_LoadStraightToLevelSelect = false;
	}

	[Fact]
	public void P16_SaveAtWaveEndAndResume()
	{
		LevelSelectScreenManager.m_LevelToLoad = FirstLevel();
		LoadLevel();
		BuildAt("BuildButton2", 2);
		EngineHost.Click(Find("SpawnButton"));
		Assert.True(EngineHost.RunUntil(() => SiegecraftTDGameSave.HasGameSave, 900));
		int lives = GameControl.GetPlayerLife();
		int[] resources = GameControl.GetAllResourceVal();
		int kills = StatTracker.m_Instance.m_UnitsKilled.Count;

		// Back in the menu the resume popup shows the level, wave and lives, and Yes loads the level.
		EngineHost.LoadScene(MENU_SCENE);
		EngineHost.RunFrames(2);
		SecurePlayerPrefsiCloud.SetString("PlayerHasClickedPlay", "yes");
		Find("MainMenu").SendMessage("PlayOnClick");
		Assert.True(Find("ResumeGame/ResumePopup").activeSelf);
		Assert.Equal("Border Gate", Find("ResumePopup/LevelName").GetComponent<UILabel>().text);
		Assert.Equal("1", Find("ResumePopup/WaveNumber").GetComponent<UILabel>().text);
		Assert.Equal(lives.ToString(), Find("ResumePopup/LivesLeft").GetComponent<UILabel>().text);
		EngineHost.Click(Find("ResumePopup/ResumeYesButton"));
		Assert.True(EngineHost.RunUntil(() => JALVIBEXApplication.levelToLoadAfterBlank != null));
		Assert.Equal("Level1-1", JALVIBEXApplication.levelToLoadAfterBlank);
		Assert.True(SiegecraftTDGameSave.m_DoLoadFromSave);
		Assert.Equal(new[] { "Ballista", "Crossbow" }, TowerSelectScreenManager.Towers.Select(t => t.UnitName));

		LoadLevel();
		Assert.False(SiegecraftTDGameSave.m_DoLoadFromSave);
		Assert.Equal(lives, GameControl.GetPlayerLife());
		Assert.Equal(resources, GameControl.GetAllResourceVal());
		Assert.Equal(1, SpawnManager.GetCurrentWave());
		Assert.Equal(kills, StatTracker.m_Instance.m_UnitsKilled.Count);
		Assert.Single(StatTracker.m_Instance.m_TowersBuilt);
		UnitTower tower = UnitTower.s_Built.Single();
		Assert.Equal(BuildManager.buildManager.platforms[0].GetNodeFromIndex(2).pos, tower.transform.position);
		EngineHost.Step();
		Assert.Single(StatTracker.m_Instance.m_TowersBuilt);
		EngineHost.Click(Find("SpawnButton"));
		Assert.Equal(2, SpawnManager.GetCurrentWave());
	}

	[Fact]
	public void OldSaveInPlayerPrefsMovesToTheFileAndLoads()
	{
		string old = "{\"saveTimeOADate\":45000.5,\"currWave\":4,\"currLives\":7,\"towerData\":[-1,10,-1],\"currResources\":[120,3],"
			+ "\"superWeapon\":35.5,\"hasUsedSuperWeapon\":true,\"numUnitsKilled\":30,\"numTowersBuilt\":2,\"numTowersUpgraded\":1,\"numTowersDestroyed\":0,"
			+ "\"selectedTowersInt\":[3,2],\"selectedItemsInt\":[],\"lld_Scene\":\"Level1-2\",\"lld_LevelNameTag\":\"Level.Name2\",\"lld_LevelID\":2,\"lld_LevelIndex\":1,"
			+ "\"lld_EasyHealth\":0.7,\"lld_EasySpeed\":0.9,\"lld_EasyBonus\":1.1,\"lld_HardHealth\":1,\"lld_HardSpeed\":1,\"lld_HardBonus\":1,"
			+ "\"lld_GPGID\":\"\",\"lld_GCID\":\"\",\"lld_GCGroupID\":\"\",\"lld_GCGroupIndex\":0,\"isHard\":false}";
		SecurePlayerPrefsiCloud.SetString("SiegecraftTDMidGameSavePprefs", old);
		Assert.True(SiegecraftTDGameSave.HasGameSave);
		Assert.Equal(string.Empty, SecurePlayerPrefsiCloud.GetString("SiegecraftTDMidGameSavePprefs", string.Empty, false));
		SiegecraftTDGameSave save = SiegecraftTDGameSave.LoadGame();
		Assert.Equal(4, save.m_CurrentWave);
		Assert.Equal(7, save.m_CurrentLives);
		Assert.Equal(new[] { 120, 3 }, save.m_CurrentResources);
		Assert.Equal(new[] { -1, 10, -1 }, save.m_TowerData);
		Assert.Equal(35.5f, save.m_CurrentSuperWeaponPower);
		Assert.True(save.m_HasUsedSuperPower);
		Assert.Equal(new[] { SiegecraftTowerType.Ballista, SiegecraftTowerType.Crossbow }, save.m_SelectedTowersForLevel);
		Assert.Equal("Level1-2", save.m_LevelLoadData.m_SceneToLoad);
		Assert.Equal(1, save.m_LevelLoadData.m_HardModeHealthMultiplier);
		Assert.False(save.m_IsLevelHard);
		SiegecraftTDGameSave.ClearGameSave();
		Assert.Null(SiegecraftTDGameSave.LoadGame());
	}

	[Fact]
	public void ScoreDoublesOnHardAndNeverGoesBelowZero()
	{
		LevelSelectScreenManager.m_LevelToLoad = FirstLevel();
		LevelSelectScreenManager.m_IsLevelHard = true;
		// Three towers built and destroyed: +100 each for the build, -1000 each for the loss.
		PlayToScoreScreen(() =>
		{
			EngineHost.RunSeconds(1);
			foreach (UnitTower t in UnitTower.s_Built.ToArray())
				t.DestroyTowerFromAsyncCatapultAttack();
			EngineHost.Step();
		}, 0, 1, 2);
		Assert.Equal(3, StatTracker.m_Instance.m_TowersDestroyed.Count);
		Assert.Equal(0, LevelSelectScreenManager.m_LevelToLoad.LevelHighScore);
		Assert.Equal("X2.00", Find("ScoreScreen/DifficultyMultiplierLabel").GetComponent<UILabel>().text);
		Assert.Equal("-3,000", Find("ScoreScreen/NumTowersSoldScoreLabel").GetComponent<UILabel>().text);
	}

	[Fact]
	public void WallButtonComparesOnlyTheResourcesBothSidesHave()
	{
		LoadLevel();
		GameObject wallButton = Find("WallButton");
		BuildManager.buildManager.wallTower.baseStat.costs = new[] { 40, 20, 5 };
		GameControl.GainResource(new[] { 0, 0 });
		Assert.True(wallButton.collider.enabled);
		GameControl.SpendResource(new[] { 0, 1 });
		Assert.False(wallButton.collider.enabled);
		GameControl.GainResource(new[] { 0, 1 });
		Assert.True(wallButton.collider.enabled);
		BuildManager.buildManager.wallTower = null;
		GameControl.GainResource(new[] { 1, 0 });
		Assert.False(wallButton.collider.enabled);
	}
}
