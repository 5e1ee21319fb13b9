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
		SuperWeaponManager manager = Find("SuperWeapon").GetComponent<SuperWeaponManager>();
		manager.m_ProgressRequired = 14;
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
	public void P21_MusicSwitchesAfterFadesAndSoundsFollowSettings()
	{
		GameObject music = new GameObject("Music");
		LevelMusicManager mm = music.AddComponent<LevelMusicManager>();
		mm.menuMusic = new AudioClip();
		mm.actionMusic = new AudioClip[] { new AudioClip(), new AudioClip() };
		mm.fadeDuration = 0.5f;
		scrAudioSequencer sequencer = music.AddComponent<scrAudioSequencer>();
		sequencer.mm = mm;
		sequencer.m_SpecialSounds = new AudioSource[0];
		EngineHost.Step();

		sequencer.PlayThemeMusic();
		EngineHost.RunFrames(2);
		Assert.Equal(LevelMusicManager.TAG_MENU, mm.audioTag);
		Assert.Same(mm.menuMusic, mm.m_MusicSource.clip);
		EngineHost.RunSeconds(0.6f);
		sequencer.PlayLevelMusic();
		EngineHost.RunSeconds(0.25f);
		Assert.Same(mm.menuMusic, mm.m_MusicSource.clip);
		Assert.True(mm.m_MusicSource.volume < 1f);
		EngineHost.RunSeconds(0.4f);
		Assert.Same(mm.actionMusic[0], mm.m_MusicSource.clip);
		Assert.True(mm.m_MusicSource.isPlaying);

		GameObject sfxObject = new GameObject("SFX");
		scrAudioMute sfx = sfxObject.AddComponent<scrAudioMute>();
		sfx.sources = new AudioSource[] { sfxObject.AddComponent<AudioSource>(), sfxObject.AddComponent<AudioSource>() };
		sfx.clips = new AudioClip[] { new AudioClip(), new AudioClip() };
		sfx.volumes = new float[] { 1f, 0.5f };
		EngineHost.Step();
		sfx.PlaySFX(1);
		Assert.Equal(0.5f, sfx.sources[0].volume);
		AudioHelper.SFXVolume = 0.4f;
		Assert.Equal(0.4f, sfx.sources[0].volume, 3);
		AudioHelper.SFXIsMuted = true;
		Assert.True(sfx.sources[1].mute);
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
}
