/*
 * Runs the main menu. On the first Start in a session it checks whether a graphics change was left
 * unfinished and, on the second such check, falls back to Low quality. Play goes to the level
 * select, with a one-time popup offering the settings screen first. Entering the level select
 * hides this menu and the 3D camera and offers to resume a saved game. Resuming restores towers,
 * items, level and difficulty, then loads the scene behind a loading screen. Other code can set
 * m_LoadStraightToLevelSelect so the next enable skips the menu.
 */
using System;
using System.Text;
using UnityEngine;

public class MainMenuScreenManager : MonoBehaviour 
{
	const string HAS_CLICKED_PLAY_PLAYER_PREFS = "PlayerHasClickedPlay";
	
	public Camera m_3DCamera;
	public GameObject m_LevelSelectParent;
	public SettingsScreenManager m_SettingsScreenManager;
	public TowerSelectScreenManager m_TowerSelectScreenManager;
	public ItemSelectScreenManager m_ItemSelectScreenManager;
	
	public static bool m_LoadStraightToLevelSelect = false;
	/// <summary>
	/// This is static, so it keeps its value when the menu is loaded again and the graphics check
	/// runs only on the first visit.
	/// </summary>
	private static bool m_HasHitMainMenuOnce;
	
	void Start()
	{
		if (m_HasHitMainMenuOnce == false)
		{
			// The first time an unfinished change is found, only DidCrashOnce is set. If the
			// change is still unfinished while DidCrashOnce is already set, quality goes to Low,
			// the change is marked completed, the settings are applied and a popup explains it.
			if (JALVIBEXQuality.IsGraphicsChangeInProgress())
			{
				if (JALVIBEXQuality.DidCrashOnce)
				{
					PopupMessageManager.OKButtonPressed += GraphicsRevertOKPressed;
					PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.GraphicsReset"), true, true, true, true);
					JALVIBEXQuality.CurrentQualityLevel = JALVIBEXQualityLevel.Low;
					JALVIBEXQuality.SetGraphicsChangeCompletedSuccessfully();
					JALVIBEXQuality.ApplySettings(false);
				}
				else
				{
					JALVIBEXQuality.DidCrashOnce = true;
				}
			}
		}
		m_HasHitMainMenuOnce = true;
	}
	
	void GraphicsRevertOKPressed()
	{
		PopupMessageManager.HidePopup();
	}
	
	void OnEnable()
	{
		if (m_LoadStraightToLevelSelect == true)
		{
			m_LoadStraightToLevelSelect = false;
			DoSelectLevel();
		}
		else
		{
			m_3DCamera.gameObject.SetActive(true);
		}
	}
	
	void PlayOnClick()
	{
		// The stored value is a date string, but only whether it is empty matters.
		bool isFirstPlay = string.IsNullOrEmpty(SecurePlayerPrefsiCloud.GetString(HAS_CLICKED_PLAY_PLAYER_PREFS, string.Empty, false));
		if (isFirstPlay == false)
		{
			DoSelectLevel();
		}
		else
		{
			// Yes opens settings and No goes straight to the level select.
			PopupMessageManager.YesButtonPressed += ShowSettingsScreen;
			PopupMessageManager.NoButtonPressed += DoSelectLevel;
			PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("Popup.GraphicsCanBeChanged"), false, true, true, true);
			
			// The flag is written when the popup is shown, before it is answered, so the prompt
			// appears only once.
			SecurePlayerPrefsiCloud.SetString(HAS_CLICKED_PLAY_PLAYER_PREFS, System.DateTime.Now.ToLongDateString());
		}
	}
	
	void ShowSettingsScreen()
	{
		PopupMessageManager.HidePopup();
		m_SettingsScreenManager.ShowSettingsScreen();
	}
	
	void DoSelectLevel()
	{
		// Resets the shared photo counter so the five-photo cap counts from zero for this
		// level-select view.
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;
		PopupMessageManager.HidePopup();
		m_3DCamera.gameObject.SetActive(false);
		m_LevelSelectParent.SetActive(true);
		gameObject.SetActive(false);
		
		if (SiegecraftTDGameSave.HasGameSave == true)
		{
			SiegecraftTDGameSave gameSave = SiegecraftTDGameSave.LoadGame();
			
			Debug.Log("You have a saved game - asking if you want to resume it now! Saved game:\n" + gameSave);
			
			ResumeGameManager.ShowResumeGameManager(gameSave, LoadSavedGame, DontLoadSavedGame);
			// Scrolling stays off while the resume prompt is open. LoadSavedGame and
			// DontLoadSavedGame both turn it back on.
			LevelSelectCameraControl.m_DisableScroll = true;
		}
	}
	
	void LoadSavedGame()
	{
		LevelSelectCameraControl.m_DisableScroll = false;
		SiegecraftTDGameSave gameSave = SiegecraftTDGameSave.LoadGame();
		
		m_TowerSelectScreenManager.PopulateSelectedTowersFromSaveGame(gameSave);
		if (m_ItemSelectScreenManager != null)
		{
			m_ItemSelectScreenManager.PopulateSelectedItemsFromSaveGame(gameSave);
		}
		// These statics, and the flag below, are set before the scene load starts, so the loaded
		// level can read them.
		LevelSelectScreenManager.m_LevelToLoad = gameSave.m_LevelLoadData;
		LevelSelectScreenManager.m_IsLevelHard = gameSave.m_IsLevelHard;
		SiegecraftTDGameSave.m_DoLoadFromSave = true;
		
		if (Google.analytics != null)
		{
			Debug.LogWarning("!!123!! Hitting google analytics! Level Resume for Scene [" + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]." + (LevelSelectScreenManager.m_IsLevelHard == true ? " Hard" : " Easy"));
			Google.analytics.logPageView("/SiegecraftTD v1.0.3 SP Resume " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + (LevelSelectScreenManager.m_IsLevelHard == true ? " Hard" : " Easy"));
			Google.analytics.logEvent("/SiegecraftTD v1.0.3", "Game", "Click", "SP Play Level Resume " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad, LevelSelectScreenManager.m_LevelToLoad.m_LevelID);
		}
		
		if (scrAudioSequencer.Instance != null)
		{
			scrAudioSequencer.Instance.PlayLevelMusic();
		}
		
		LoadingScreen.ShowGenericLoadingScreen();
		JALVIBEXApplication.LoadLevelThroughBlankDelayed(
			LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad,
			1.0f,
			null);
	}
	
	void DontLoadSavedGame()
	{
		LevelSelectCameraControl.m_DisableScroll = false;
	}
	
	void SettingsOnClick()
	{
		m_SettingsScreenManager.ShowSettingsScreen();
	}
}
