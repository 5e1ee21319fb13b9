using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StartTests
{
	public StartTests()
	{
		EngineHost.Reset();
		EngineHost.Quiet = true;
	}

	static void StartGame()
	{
		SceneBuilders.RegisterAll();
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		Assert.True(EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 100));
		EngineHost.RunFrames(5);
		// the loading screen's pending ids are static: start each test with none
		LoadingScreen.ShowGenericLoadingScreen();
		LoadingScreen.ForciblyHideLoadingScreen();
	}

	static scrTimeKeeper MakeTimeKeeper(Camera a_Camera)
	{
		return Make.Object<scrTimeKeeper>("TimeKeeper", t => { t.b_autoStart = true; t.cameraToShake = a_Camera; });
	}

	[Fact]
	public void S1_StartToTheMainMenu()
	{
		StartGame();
		Assert.True(PreMainMenuHelper.m_PreMainMenuHasLoaded);
		MainMenuScreenManager menu = (MainMenuScreenManager)Object.FindObjectOfType(typeof(MainMenuScreenManager));
		Assert.NotNull(menu);
		Assert.True(menu.m_3DCamera.gameObject.activeSelf);
		Assert.Null(EngineHost.Find("LoadMainMenu"));
		Assert.False(EngineHost.Find("LoadingScreen/Overlay").activeSelf);
	}

	[Fact]
	public void S2_LoadThroughTheBlankSceneWithTheLoadingScreen()
	{
		StartGame();
		List<string> scenes = new List<string>();
		List<float> progress = new List<float>();
		int hidden = 0;
		System.Action onHidden = () => hidden++;
		LoadingScreen.LoadingScreenHidden += onHidden;
		UISlider bar = EngineHost.Find("LoadingScreen/Overlay/ProgressBar").GetComponent<UISlider>();

		JALVIBEXApplication.LoadLevelThroughBlank(Constants.SCENE_MAIN_MENU);
		int otherId = -1;
		for (int i = 0; i < 60; i++)
		{
			EngineHost.Step();
			if (scenes.Count == 0 || scenes[scenes.Count - 1] != Application.loadedLevelName)
				scenes.Add(Application.loadedLevelName);
			if (!progress.Contains(bar.sliderValue))
				progress.Add(bar.sliderValue);
			if (otherId < 0 && Application.loadedLevelName == Constants.SCENE_BLANK)
				otherId = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources);
		}
		LoadingScreen.LoadingScreenHidden -= onHidden;

		Assert.Equal(new string[] { Constants.SCENE_BLANK, Constants.SCENE_MAIN_MENU }, scenes.ToArray());
		Assert.Equal(1, otherId);
		Assert.Equal(new float[] { 0.2f, 0.7f, 1.0f }, progress.ToArray());
		Assert.Equal(1, hidden);
		Assert.False(JALVIBEXApplication.isInBlankScene);
	}

	[Fact]
	public void S2_StageCallbacksWaitForEveryId()
	{
		StartGame();
		List<LoadingScreen.LoadingStage> completed = new List<LoadingScreen.LoadingStage>();
		int first = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources, stage => completed.Add(stage));
		int second = LoadingScreen.ShowStandardLoadingScreen(LoadingScreen.LoadingStage.LoadingResources);
		Assert.NotEqual(first, second);
		LoadingScreen.NotifyLoadingComplete(second);
		Assert.Empty(completed);
		LoadingScreen.NotifyLoadingComplete(first);
		Assert.Equal(new LoadingScreen.LoadingStage[] { LoadingScreen.LoadingStage.LoadingResources }, completed.ToArray());
		LoadingScreen.ForciblyHideLoadingScreen();
	}

	[Fact]
	public void S3_PersistentObjectsAcrossLoads()
	{
		StartGame();
		PersistentScript persistent = PersistentScript.m_Instance;
		int loads = 0;
		System.Action onLoad = () => loads++;
		PersistentScript.OnLevelLoad += onLoad;
		EngineHost.LoadScene(Constants.SCENE_MAIN_MENU);
		PersistentScript.OnLevelLoad -= onLoad;
		Assert.Equal(1, loads);
		Assert.True(persistent != null);
		Assert.Same(persistent, PersistentScript.m_Instance);
		Assert.NotNull(EngineHost.Find("LoadingScreen"));
		Assert.NotNull(EngineHost.Find("JALVIBEXServerManager"));
	}

	[Fact]
	public void S4_GameClockPauseAndCameraShake()
	{
		SceneBuilders.RegisterAll();
		EngineHost.LoadScene(GameplayScenes.LEVEL_SCENE);
		Camera camera = Camera.main;
		// The orbit controller's idle spin off, so only the shake moves the camera.
		camera.GetComponent<scrOrbitCameraTouchController>().enabled = false;
		Vector3 start = camera.transform.localPosition;
		scrTimeKeeper keeper = scrTimeKeeper.Instance;
		EngineHost.RunFrames(3);
		Assert.Same(keeper, scrTimeKeeper.Instance);
		Assert.True(keeper.f_deltaTime > 0);

		Time.timeScale = 2.0f;
		keeper.PauseTime();
		float gameTime = keeper.f_time, realTime = keeper.f_realTime;
		EngineHost.RunFrames(10);
		Assert.Equal(0.0f, keeper.f_deltaTime);
		Assert.Equal(gameTime, keeper.f_time);
		Assert.True(keeper.f_realTime > realTime);
		keeper.ResumeTime();
		Assert.Equal(2.0f, Time.timeScale);

		keeper.ShakeCamera(2.0f, 0.25f, 0.0f);
		EngineHost.RunFrames(2);
		Assert.NotEqual(start, camera.transform.localPosition);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(start, camera.transform.localPosition);

		keeper.PauseTimeGradually(0.5f, null);
		EngineHost.RunFrames(3);
		Assert.True(Time.timeScale > 0.0f && Time.timeScale < 2.0f);
		EngineHost.RunSeconds(1.0f);
		Assert.Equal(0.0f, Time.timeScale);
		// Resuming after the ramp gives back the scale from before it.
		keeper.ResumeTime();
		Assert.Equal(2.0f, Time.timeScale);
	}

	[Fact]
	public void S5_Pools()
	{
		LevelSelectScreenManager.m_IsLevelHard = false;
		LevelSelectScreenManager.m_LevelToLoad = new LevelLoadData();
		Pool pool = new Pool(GameplayScenes.CreepPrefab("Creep", 100.0f, 4.0f), 2, 7);
		LevelSelectScreenManager.m_LevelToLoad = null;
		GameObject first = pool.Spawn(null, Vector3.one, Quaternion.identity);
		GameObject second = pool.Spawn(null, Vector3.one, Quaternion.identity);
		Assert.True(first.activeSelf);
		Assert.Equal(70.0f, first.GetComponent<UnitCreep>().GetFullHP(), 3);
		Assert.Equal(7, first.GetComponent<ObjectID>().GetID());
		pool.Unspawn(first);
		Assert.False(first.activeSelf);
		Assert.Same(first, pool.Spawn(null, Vector3.zero, Quaternion.identity));
		Assert.NotSame(second, pool.Spawn(null, Vector3.zero, Quaternion.identity));
		Assert.Equal(3, pool.GetTotalCount());

		GameObjectPoolManager manager = Make.Object<GameObjectPoolManager>("Pool", p =>
		{
			p.m_Prefab = EngineHost.NewPrefab("Shot");
			p.m_PoolSize = 2;
		});
		GameObject a = manager.GetFreeGameObject();
		GameObject b = manager.GetFreeGameObject();
		Assert.NotSame(a, b);
		Assert.Null(manager.GetFreeGameObject());
		b.SetActive(false);
		Assert.Same(b, manager.GetFreeGameObject());

		FrameStaggerManager stagger = Make.Object<FrameStaggerManager>("Stagger");
		stagger.RegisterClass(typeof(Pool), 0, 5, 2);
		int[] indices = new int[4];
		for (int i = 0; i < 4; i++)
			indices[i] = stagger.GetStaggeredIndex(typeof(Pool));
		Assert.Equal(new int[] { 0, 2, 4, 0 }, indices);
		Assert.Equal(-1, stagger.GetStaggeredIndex(typeof(GameObject)));
	}

	[Fact]
	public void S6_QualityLevelAndQualityDrivenObjects()
	{
		// The level's selector applies the stored level, Low at first.
		StartGame();
		Assert.Equal(JALVIBEXQualityLevel.Low, JALVIBEXQuality.CurrentQualityLevel);
		EngineHost.LoadScene(GameplayScenes.LEVEL_SCENE);
		EngineHost.Step();
		Assert.Equal(QualityLevel.Simple, QualitySettings.currentLevel);

		DisableGameObjectQuality hidden = Make.Object<DisableGameObjectQuality>("HiddenOnLow", d => d.m_HideOnLow = true);
		DisableGameObjectQuality kept = Make.Object<DisableGameObjectQuality>("HiddenOnHigh", d => d.m_HideOnHigh = true);
		Assert.False(hidden.gameObject.activeSelf);
		Assert.True(kept.gameObject.activeSelf);

		scrGameObjectRemover removed = Make.Object<scrGameObjectRemover>("Removed");
		Assert.True(removed == null);

		DisableGameObjectForDefine forDefine = Make.Object<DisableGameObjectForDefine>("OnlyForOGL2", d => { d.m_DefinesToDisableOn = new string[] { "OGL2" }; d.m_DisableIfHasDefine = false; });
		Assert.Equal(jalvibexBuildHelper.HasDefine("OGL2"), forDefine.gameObject.activeSelf);

		GameObject water = new GameObject("Water");
		water.SetActive(false);
		water.AddComponent<Water>().m_WaterMode = Water.WaterMode.Refractive;
		water.AddComponent<JALVIBEXWaterQualitySelector>();
		water.SetActive(true);
		GameObject camera = new GameObject("Camera");
		camera.SetActive(false);
		PostEffectsBase postEffect = camera.AddComponent<PostEffectsBase>();
		camera.AddComponent<scrPostEffectsRemover>();
		camera.SetActive(true);
		DisableMeshRenderer meshRenderer = Make.Object<DisableMeshRenderer>("Mesh", d => d.gameObject.AddComponent<MeshRenderer>());
		GameLevelAsyncManager.m_AsyncGameData = new AsyncGameData();
		DisableIfAsyncGame asyncOnly = Make.Object<DisableIfAsyncGame>("AsyncOnly");
		GameLevelAsyncManager.m_AsyncGameData = null;
		EngineHost.Step();
		Assert.Equal(Water.WaterMode.Simple, water.GetComponent<Water>().m_WaterMode);
		Assert.False(postEffect.enabled);
		Assert.False(meshRenderer.renderer.enabled);
		Assert.False(asyncOnly.gameObject.activeSelf);

		// The settings screen stores and applies another level.
		EngineHost.LoadScene(Constants.SCENE_MAIN_MENU);
		EngineHost.Step();
		EngineHost.Click(EngineHost.Find("SettingsButton"));
		EngineHost.Click(EngineHost.Find("SettingsPanel/QualityHigh"));
		Assert.Equal(JALVIBEXQualityLevel.High, JALVIBEXQuality.CurrentQualityLevel);
		Assert.True(JALVIBEXQuality.IsGraphicsChangeInProgress());
		Assert.Equal(QualityLevel.Beautiful, QualitySettings.currentLevel);
		Assert.True(Make.Object<scrGameObjectRemover>("KeptOnHigh") != null);
	}

	[Fact]
	public void S7_LayoutHelpers()
	{
		GameObject target = new GameObject("Target");
		FollowTransformWithOffset follower = Make.Object<FollowTransformWithOffset>("Follower", f =>
		{
			f.transform.position = new Vector3(1, 2, 3);
			f.m_TargetTransform = target.transform;
		});
		target.transform.position = new Vector3(10, 0, 0);
		EngineHost.Step();
		Assert.Equal(new Vector3(11, 2, 3), follower.transform.position);

		GameObject mirrored = new GameObject("Mirrored");
		CopyActive copy = Make.Object<CopyActive>("Copy", c => c.m_Target = mirrored);
		copy.gameObject.SetActive(false);
		Assert.False(mirrored.activeSelf);
		copy.gameObject.SetActive(true);
		Assert.True(mirrored.activeSelf);

		GameObject left = new GameObject("Left");
		left.transform.position = new Vector3(-5, 0, 0);
		Make.Object<scrAspectRatio>("Aspect", a =>
		{
			a.objectsToOffset = new GameObject[] { left };
			a.objectsToScale = new GameObject[0];
			a.camPosOffset = new Camera[0];
			a.camFovOffset = new Camera[0];
			a.resOverride = true;
			a.widthOverride = 4;
			a.heightOverride = 3;
		});
		EngineHost.Step();
		Assert.Equal(-5 + 2.75f, left.transform.position.x, 3);

		Camera camera = new GameObject("Camera").AddComponent<Camera>();
		GUILookAtScaleHelper3D facing = Make.Object<GUILookAtScaleHelper3D>("Facing", f =>
		{
			f.transform.position = new Vector3(0, 0, 10);
			f.m_TargetCamera = camera;
		});
		facing.transform.position = new Vector3(0, 0, 20);
		FollowTransformWithProjectionOffset projected = Make.Object<FollowTransformWithProjectionOffset>("Projected", f =>
		{
			f.transform.position = new Vector3(1, 0, 10);
			f.m_TargetTransform = facing.transform;
			f.m_ViewCamera = camera;
			f.m_IgnoreZValue = true;
		});
		EngineHost.Step();
		Assert.Equal(2.0f, facing.transform.localScale.x, 3);
		Assert.True(projected.transform.position.x > 0.0f && projected.transform.position.x < 1.0f);
		Assert.Equal(10.0f, projected.transform.position.z, 3);

		Transform parent = new GameObject("NewParent").transform;
		parent.position = new Vector3(0, 7, 0);
		ChangeParentOnStart child = Make.Object<ChangeParentOnStart>("Child", c => c.m_NewParent = parent);
		EngineHost.Step();
		Assert.Same(parent, child.transform.parent);
		Assert.Equal(new Vector3(0, 7, 0), child.transform.position);
	}

	[Fact]
	public void S8_TimedDestroyAndSpinners()
	{
		MakeTimeKeeper(null);
		DestroyGameObject timed = Make.Object<DestroyGameObject>("Timed", d => d.m_Delay = 1.0f);
		SimpleSpinner spinner = Make.Object<SimpleSpinner>("Spinner");
		DirigibleDisplay dirigible = Make.Object<DirigibleDisplay>("Dirigible", d => d.m_RotationSpeed = 90.0f);
		ArrowPointer arrow = Make.Object<ArrowPointer>("Arrow", a => a.m_ArrowSprite = new GameObject("Sprite").AddComponent<UISprite>());
		EngineHost.RunFrames(2);
		scrTimeKeeper.Instance.PauseTime();
		float arrowY = arrow.m_ArrowSprite.transform.localPosition.y;
		EngineHost.RunFrames(3);
		Assert.NotEqual(arrowY, arrow.m_ArrowSprite.transform.localPosition.y);
		float dirigibleAngle = dirigible.transform.localEulerAngles.y;
		float spinnerAngle = spinner.transform.localEulerAngles.z;
		EngineHost.RunSeconds(2.0f);
		Assert.True(timed != null);
		Assert.Equal(dirigibleAngle, dirigible.transform.localEulerAngles.y);
		Assert.NotEqual(spinnerAngle, spinner.transform.localEulerAngles.z);
		scrTimeKeeper.Instance.ResumeTime();
		EngineHost.RunSeconds(1.5f);
		Assert.True(timed == null);
		Assert.NotEqual(dirigibleAngle, dirigible.transform.localEulerAngles.y);


		GameObject effect = new GameObject("Effect");
		effect.SetActive(false);
		ParticleSystem particles = effect.AddComponent<ParticleSystem>();
		particles.duration = 1.0f;
		particles.loop = false;
		effect.AddComponent<DestroyAfterPlayingParticleSystem>().m_ParticleSystem = particles;
		effect.SetActive(true);
		EngineHost.RunSeconds(0.5f);
		Assert.True(effect != null);
		EngineHost.RunSeconds(1.0f);
		Assert.True(effect == null);
	}
}
