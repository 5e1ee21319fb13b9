// The start scenes: scPreMainMenu (the persistent objects, then on to the main menu), scBlankScene
// (the step between two scenes with the loading screen) and scMainMenu with its screens.
using UnityEngine;
using static SceneParts;

public static class StartScenes
{
	public static void Register()
	{
		EngineHost.RegisterScene(Constants.SCENE_PRE_MAIN_MENU, BuildPreMainMenu);
		EngineHost.RegisterScene(Constants.SCENE_BLANK, BuildBlankScene);
		EngineHost.RegisterScene(Constants.SCENE_MAIN_MENU, BuildMainMenu);
	}

	public static void BuildPreMainMenu()
	{
		GameObject persistent = Obj("PersistentScript", null);
		persistent.AddComponent<PersistentScript>();
		MultiplayerScenes.AddPopupMessageManager(persistent);
		GameObject gameCenter = Obj("GameCenterManagers", persistent);
		gameCenter.AddComponent<GameCenterScoreRetrievalManager>();
		gameCenter.AddComponent<GameCenterAsyncRankingManager>();

		LoadingScreen loading = Obj("LoadingScreen", null).AddComponent<LoadingScreen>();
		loading.m_LoadingScreen = Obj("Overlay", loading.gameObject);
		loading.m_ProgressBar = Obj("ProgressBar", loading.m_LoadingScreen).AddComponent<UISlider>();
		loading.m_LoadingDescriptionText = Obj("Description", loading.m_LoadingScreen).AddComponent<UILabel>();
		loading.m_Spinner = Obj("Spinner", loading.m_LoadingScreen);
		loading.m_SmallSpinner = Obj("SmallSpinner", loading.gameObject);

		ServerScenes.AddPersistentServerObjects();
		DialogueScenes.AddManagers();
		Obj("PreMainMenu", null).AddComponent<PreMainMenuScript>();
		Obj("LoadMainMenu", null).AddComponent<LoadMainMenu>();
	}

	public static void BuildBlankScene()
	{
		Obj("BlankScene", null).AddComponent<BlankSceneScript>();
	}

	public static void BuildMainMenu()
	{
		GameObject root = Obj("UI Root", null);
		root.AddComponent<HideLoadingScreen>();
		// On the root, which stays active when the menu opens at level select.
		root.AddComponent<PlayThemeMusicOnStart>();
		GameplayScenes.MenuParts parts = GameplayScenes.AddLevelSelect(root);
		parts.m_LevelSelectParent.SetActive(false);

		GameObject mainMenu = Obj("MainMenu", root);
		MainMenuScreenManager manager = mainMenu.AddComponent<MainMenuScreenManager>();
		GameObject camera3D = Obj("3DCamera", null);
		manager.m_3DCamera = camera3D.AddComponent<Camera>();
		camera3D.AddComponent<CaptureFrame>();
		manager.m_LevelSelectParent = parts.m_LevelSelectParent;
		manager.m_SettingsScreenManager = parts.m_SettingsScreenManager;
		manager.m_TowerSelectScreenManager = parts.m_TowerSelectScreenManager;
		manager.m_ItemSelectScreenManager = parts.m_ItemSelectScreenManager;
		Button("PlayButton", mainMenu, mainMenu, "PlayOnClick");
		Button("SettingsButton", mainMenu, mainMenu, "SettingsOnClick");

		MultiplayerScenes.AddLobby(mainMenu);
		ServicesScenes.BuildMainMenuServices(mainMenu);
		DialogueScenes.AddLanguageSelection(mainMenu);
		DialogueScenes.AddPrototypeButton(mainMenu);
		ServerScenes.AddMainMenuServerParts(mainMenu.transform);
	}
}
