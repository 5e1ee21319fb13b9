/*
 * Drives one persistent loading overlay through static entry points. Callers use the public static
 * methods, which raise private static events that the live instance subscribed to in Awake, so
 * calls made while no instance exists do nothing. For a standard load, ShowStandardLoadingScreen
 * gives each caller an id. Only once every id has come back through NotifyLoadingComplete do the
 * stage-complete callbacks fire, and for the game-setup stage also the fully-complete callbacks
 * and the hide. Database update checks and generic loads reuse the same overlay, and a forced hide
 * flushes all pending ids and callbacks; stage and progress state is static and shared by every
 * caller.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Stages run in declared order. Count is a sentinel rather than a stage, and its int value
	/// equals the 2 that NUM_STAGES returns for the progress maths.
	/// </summary>
	public enum LoadingStage
	{
		LoadingResources,
		LoadingGameSetup,

		Count
	}

	/// <summary>
	/// Count means no database update is running. It is the initial value of
	/// m_CurrentDatabaseUpdateLoadingStage and is restored whenever a load completes or the screen
	/// is hidden.
	/// </summary>
	public enum DatabaseUpdateLoadingStage
	{
		CheckingForUpdates,
		DownloadingFiles,

		Count
	}

	public static int NUM_FRAMES_TO_WAIT = 3;
	
	//static events for SendMessage call replacements
	public static event Action LoadingScreenShown = null;
	public static event Action LoadingScreenHidden = null;
	
	private static event Action<DatabaseUpdateLoadingStage> ShowLoadingScreenDatabaseUpdate = null;
	private static event Action<LoadingStage> ShowLoadingScreenStandard = null;
	private static event Action ShowLoadingScreenGeneric = null;
	private static event Action ForceHideLoadingScreen = null;
	private static event Action<string> LoadingScene = null;
	private static event Action<string> SettingUpScene = null;
	private static event Action<float> SetProgressBarValue = null;
	
	private static event Action<LoadingStage> LoadingStageCompleteCallback = null;
	private static event Action LoadingFullyCompleteCallback = null;
	/// <summary>
	/// Both values are passed by ref so each subscriber can add its own completed and total amounts
	/// to running sums. With several subscribers, each handler sees the totals left by the ones
	/// before it. The subscriber list is cleared whenever a stage completes or the screen is
	/// force-hidden.
	/// </summary>
	public delegate void LoadingProgressDelegate(ref float amountComplete, ref float totalAmount);
	public static event LoadingProgressDelegate LoadingProgress = null;

	private static event Action ShowMiniSpinner = null;
	private static event Action HideMiniSpinner = null;
	
	public GameObject m_LoadingScreen = null;
	
	public UISlider m_ProgressBar = null;

	public UILabel m_LoadingDescriptionText = null;

	public GameObject m_Spinner = null;

	public GameObject m_SmallSpinner = null;

	
	private int m_NumFramesWaited = 0;
	
	private bool m_IsActive = false;

	private bool m_IsShowingMiniSpinner = false;
	
	private static DatabaseUpdateLoadingStage m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;

	private static LoadingStage m_CurrentLoadingStage;
	
	/// <summary>
	/// Start of the progress range for the current stage; it is reset to 0 each time the overlay is
	/// first shown.
	/// </summary>
	private static float m_LastStageFinishedLoadingPoint = 0.0f;
	
	/// <summary>
	/// Ids handed out by ShowStandardLoadingScreen that have not yet come back through
	/// NotifyLoadingComplete; the stage counts as finished only when this list is empty.
	/// </summary>
	private static List<int> m_RemainingCallbacks = new List<int>();
	
	/// <summary>
	/// The default branch also catches the Count sentinel, logging a warning and returning generic
	/// text.
	/// </summary>
	public static string GetDatabaseUpdateLoadingStageDescription(DatabaseUpdateLoadingStage stage)
	{
		switch (stage)
		{
			case DatabaseUpdateLoadingStage.CheckingForUpdates:
				return "Checking for Updates...";

			case DatabaseUpdateLoadingStage.DownloadingFiles:
				return "Downloading Updates...";

			default:
				Debug.LogWarning("Default case for database update loading stage [" + stage + "]...");
				return "Updating...";
		}
	}
	
	/// <summary>
	/// As with the database stages, Count falls to the default branch with a warning.
	/// </summary>
	public static string GetLoadingStageDescription(LoadingStage stage)
	{
		switch (stage)
		{
			case LoadingStage.LoadingResources:
				return "Loading Resources...";
			
			case LoadingStage.LoadingGameSetup:
				return "Loading Game Setup...";
			
			default:
				Debug.LogWarning("Default case for loading stage [" + stage + "]...");
				return "Loading...";
		}
	}
	
	private static int NUM_STAGES
	{ 
		get 
		{	
			return 2;
		}
	}
	
	private static float STAGE_STEP_AMOUNT 
	{ 
		get 
		{
			// With two stages each one covers half the bar: stage 0 spans 0 to 0.5 and stage 1
			// spans 0.5 to 1.
			return 1.0f / NUM_STAGES;
		}
	}
	
	/// <summary>
	/// When no database update is running (stage Count), the value is mapped into the standard
	/// stage's slice of the bar; during an update it is the plain fraction
	/// amountComplete/totalAmount.
	/// </summary>
	private static float GetCurrentLoadingPercentage(LoadingStage loadingStage, DatabaseUpdateLoadingStage databaseLoadingStage, float amountComplete, float totalAmount)
	{
		if (databaseLoadingStage == DatabaseUpdateLoadingStage.Count)
		{
			return GetCurrentLoadingPercentage((int)loadingStage, amountComplete, totalAmount);
		}
		
		float localPercent = amountComplete / totalAmount;
		
		return localPercent;
	}
	
	/// <summary>
	/// Maps a stage-local fraction onto the whole bar. With m_LastStageFinishedLoadingPoint at 0,
	/// stage 0 with 1 of 2 done gives 0.5 times a span of 0.5, so 0.25. Stage 1 with 3 of 4 done
	/// starts at min(0, 0.5) = 0 and spans 1.0, so 0.75. A zero totalAmount leaves the fraction at
	/// 0, which yields the stage's start point.
	/// </summary>
	private static float GetCurrentLoadingPercentage(int loadingStage, float amountComplete, float totalAmount)
	{
		float localPercent = 0.0f;
		
		if (totalAmount != 0)
		{
			localPercent = amountComplete / totalAmount;
		}
		
		// Taking the minimum lets the stage start from where the previous stage stopped when that
		// is lower than the stage's nominal start.
		float localLoadingStagePointMin = Mathf.Min(m_LastStageFinishedLoadingPoint, GetStageMinLoading(loadingStage));
		float localLoadingStageAmount = GetStageTotal(loadingStage) - localLoadingStagePointMin;
		
		float localLoadingPoint = localLoadingStagePointMin + (localPercent * localLoadingStageAmount);
		
		return localLoadingPoint;
	}
	
	private static float GetStageMinLoading(LoadingStage loadingStage) 
	{
		return GetStageMinLoading((int)loadingStage);
	}
	
	private static float GetStageMinLoading(int loadingStage) 
	{
		float localStageStepAmount = STAGE_STEP_AMOUNT;

		return loadingStage * localStageStepAmount;
	}
	
	private static float GetStageTotal(LoadingStage loadingStage)
	{
		return GetStageTotal((int)loadingStage);
	}
	
	private static float GetStageTotal(int loadingStage)
	{
		return (loadingStage + 1) * STAGE_STEP_AMOUNT;
	}
	
	/// <summary>
	/// Each raiser below null-checks its event, so raising one with no subscribers does nothing.
	/// </summary>
	private static void LoadingScreenShownEvent()
	{
		if (LoadingScreenShown != null)
		{
			LoadingScreenShown();
		}
	}
	
	private static void LoadingScreenHiddenEvent()
	{
		if (LoadingScreenHidden != null)
		{
			LoadingScreenHidden();
		}
	}
	
	private static void ShowLoadingScreenDatabaseUpdateEvent(DatabaseUpdateLoadingStage stage)
	{
		if (ShowLoadingScreenDatabaseUpdate != null)
		{
			ShowLoadingScreenDatabaseUpdate(stage);
		}
	}
	
	private static void ShowLoadingScreenStandardEvent(LoadingStage stage)
	{
		if (ShowLoadingScreenStandard != null)
		{
			ShowLoadingScreenStandard(stage);
		}
	}
	
	private static void ShowLoadingScreenGenericEvent()
	{
		if (ShowLoadingScreenGeneric != null)
		{
			ShowLoadingScreenGeneric();
		}
	}
	
	private static void ForceHideLoadingScreenEvent()
	{
		if (ForceHideLoadingScreen != null)
		{
			ForceHideLoadingScreen();
		}
	}
	
	private static void LoadingSceneEvent(string sceneName)
	{
		if (LoadingScene != null)
		{
			LoadingScene(sceneName);
		}
	}
	
	private static void SettingUpSceneEvent(string sceneName)
	{
		if (SettingUpScene != null)
		{
			SettingUpScene(sceneName);
		}
	}
	
	private static void SetProgressBarValueEvent(float a_Value)
	{
		if (SetProgressBarValue != null)
		{
			SetProgressBarValue(a_Value);
		}
	}
	
	private static void LoadingStageCompleteCallbackEvent(LoadingStage stageCompleted)
	{
		if (LoadingStageCompleteCallback != null)
		{
			LoadingStageCompleteCallback(stageCompleted);
		}
	}
	
	private static void LoadingFullyCompleteCallbackEvent()
	{
		if (LoadingFullyCompleteCallback != null)
		{
			LoadingFullyCompleteCallback();
		}
	}
	
	private static void LoadingProgressEvent(ref float amountComplete, ref float totalAmount)
	{
		if (LoadingProgress != null)
		{
			LoadingProgress(ref amountComplete, ref totalAmount);
		}
	}

	private static void ShowMiniSpinnerEvent()
	{
		if (ShowMiniSpinner != null)
		{
			ShowMiniSpinner();
		}
	}

	private static void HideMiniSpinnerEvent()
	{
		if (HideMiniSpinner != null)
		{
			HideMiniSpinner();
		}
	}
	
	/// <summary>
	/// Subscribes this instance's handlers to the private static events that the public static
	/// methods raise; staying alive across scene loads keeps these subscriptions in place.
	/// </summary>
	private void Awake()
	{
		// Never destroy this, since it's such a central and general manager
		DontDestroyOnLoad(this.gameObject);
		
		// Starts with every overlay element inactive, whatever state the scene set. All four
		// inspector references must be assigned, or this throws.
		HideAllElements();
		
		//setup event handlers for SendMessage call replacements
		ShowLoadingScreenDatabaseUpdate += OnShowLoadingScreenDatabaseUpdate;
		ShowLoadingScreenStandard += OnShowLoadingScreenStandard;
		ShowLoadingScreenGeneric += OnShowLoadingScreenGeneric;
		ForceHideLoadingScreen += OnForceHideLoadingScreen;
		LoadingScene += OnLoadingScene;
		SettingUpScene += OnSettingUpScene;
		SetProgressBarValue += OnSetProgressBarValue;
		ShowMiniSpinner += OnShowMiniSpinner;
		HideMiniSpinner += OnHideMiniSpinner;
	}
	
	/// <summary>
	/// Removes the same handlers so the static events stop referencing this instance and it no
	/// longer reacts to calls.
	/// </summary>
	private void OnDestroy()
	{
		//cleanup event handlers for SendMessage call replacements
		ShowLoadingScreenDatabaseUpdate -= OnShowLoadingScreenDatabaseUpdate;
		ShowLoadingScreenStandard -= OnShowLoadingScreenStandard;
		ShowLoadingScreenGeneric -= OnShowLoadingScreenGeneric;
		ForceHideLoadingScreen -= OnForceHideLoadingScreen;
		LoadingScene -= OnLoadingScene;
		SettingUpScene -= OnSettingUpScene;
		SetProgressBarValue -= OnSetProgressBarValue;
		ShowMiniSpinner -= OnShowMiniSpinner;
		HideMiniSpinner -= OnHideMiniSpinner;
	}
	
	private void HideAllElements()
	{
		m_LoadingScreen.SetActive(false);
		m_LoadingDescriptionText.gameObject.SetActive(false);
		m_Spinner.SetActive(false);
		m_SmallSpinner.SetActive(false);
	}
	
	private void GetStreamingLevelProgress(ref float progressComplete, ref float totalAmount)
	{
		string cheapFirstLevel = "TODO";
		if (jalvibexBuildHelper.HasSceneInBuild(cheapFirstLevel) == true)
		{
			progressComplete += JALVIBEXApplication.GetStreamProgressForLevel(cheapFirstLevel);
			++totalAmount;	
		}
	}
	
	//Public methods to send messages to the loading screen
	public static void ShowDatabaseUpdateLoadingSceen(DatabaseUpdateLoadingStage loadingStage)
	{
		ShowLoadingScreenDatabaseUpdateEvent(loadingStage);
	}
	
	public static void ShowGenericLoadingScreen()
	{
		ShowLoadingScreenGenericEvent();
	}
	
	/// <summary>
	/// Registers the optional callbacks, shows the overlay or advances it to loadingStage, and
	/// returns an id the caller must later pass to NotifyLoadingComplete. Callbacks from several
	/// callers accumulate and all fire together.
	/// </summary>
	public static int ShowStandardLoadingScreen(LoadingStage loadingStage, Action<LoadingStage> loadingStageCompleteCallback = null, Action loadingFullyCompleteCallback = null)
	{
		if (loadingStageCompleteCallback != null)
		{
			LoadingStageCompleteCallback += loadingStageCompleteCallback;
		}
		
		if (loadingFullyCompleteCallback != null)
		{
			LoadingFullyCompleteCallback += loadingFullyCompleteCallback;
		}
		
		ShowLoadingScreenStandardEvent(loadingStage);

		// The new id is one more than the largest pending id, or 0 when none are pending; with {0,
		// 2} pending it returns 3, so ids stay unique among pending ones.
		int localMaxID = 0;
		
		foreach (int localID in m_RemainingCallbacks)
		{
			localMaxID = Mathf.Max(localMaxID, localID + 1);
		}
		
		m_RemainingCallbacks.Add(localMaxID);
		
		return localMaxID;
	}
	
	/// <summary>
	/// An unknown id is logged, but the empty check still runs, so a call while nothing is pending
	/// goes through the completion path again.
	/// </summary>
	public static void NotifyLoadingComplete(int id)
	{
		if (m_RemainingCallbacks.Remove(id) == false)
		{
			Debug.LogError("Notifying loading complete with ID [" + id + "], but this doesnt exist in the callbacks list!");
		}
		
		if (m_RemainingCallbacks.Count == 0)
		{
			// Stage-complete callbacks fire once and are then cleared together with the progress
			// reporters, so the next stage starts with fresh subscribers.
			LoadingStageCompleteCallbackEvent(m_CurrentLoadingStage);
			LoadingStageCompleteCallback = null;
			LoadingProgress = null;
			
			m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;
			
			if (m_CurrentLoadingStage == LoadingStage.LoadingGameSetup)
			{
				Debug.Log("All loading is complete - hiding the loading screen now!");
				LoadingFullyCompleteCallbackEvent();
				// Both callback lists are cleared before the forced hide, so the hide path finds
				// them empty and nothing fires twice.
				LoadingFullyCompleteCallback = null;

				ForceHideLoadingScreenEvent();
			}
		}
	}
	
	public static void ForciblyHideLoadingScreen()
	{
		ForceHideLoadingScreenEvent();
	}

	public static void NotifyLoadingScene(string sceneName)
	{
		LoadingSceneEvent(sceneName);
	}
	
	public static void NotifySettingUpScene(string sceneName)
	{
		SettingUpSceneEvent(sceneName);
	}
	
	public static void UpdateProgressBarValue(float a_Value)
	{
		SetProgressBarValueEvent(a_Value);
	}
	
	public static void DoShowMiniSpinner()
	{
		ShowMiniSpinnerEvent();
	}
	
	public static void DoHideMiniSpinner()
	{
		HideMiniSpinnerEvent();
	}
	
	/// <summary>
	/// Only the first show sets up the overlay. Later calls while it is active just update
	/// m_CurrentLoadingStage, which NotifyLoadingComplete reads to decide whether loading is fully
	/// done.
	/// </summary>
	private void OnShowLoadingScreenStandard(LoadingStage loadingStage)
	{
		if (m_IsActive == false)
		{
			m_IsActive = true;
			
			m_LastStageFinishedLoadingPoint = 0.0f;
			
			m_NumFramesWaited = 0;
			
			m_LoadingScreen.SetActive(true);
			
			m_LoadingDescriptionText.gameObject.SetActive(true);

			ShowMiniSpinnerEvent();
			
			LoadingScreenShownEvent();
		}
		
		m_CurrentLoadingStage = loadingStage;
	}
	
	/// <summary>
	/// Unlike the standard path, this sets its own translated text and resets the bar through the
	/// public static entry point, which reaches every subscribed instance.
	/// </summary>
	private void OnShowLoadingScreenGeneric()
	{
		if (m_IsActive == false)
		{
			m_IsActive = true;

			UpdateProgressBarValue(0.0f);
			
			m_LoadingScreen.SetActive(true);
			m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.Loading") + "...";
			m_LoadingDescriptionText.gameObject.SetActive(true);

			ShowMiniSpinnerEvent();
			
			LoadingScreenShownEvent();
		}
	}
	
	/// <summary>
	/// Shares the first-show setup with the standard path. The large spinner is visible only while
	/// checking for updates, and storing any stage other than Count switches the progress maths to
	/// the plain fraction.
	/// </summary>
	private void OnShowLoadingScreenDatabaseUpdate(DatabaseUpdateLoadingStage loadingStage)
	{
		if (m_IsActive == false)
		{
			m_IsActive = true;
			
			m_LastStageFinishedLoadingPoint = 0.0f;
			
			m_NumFramesWaited = 0;
			
			m_LoadingScreen.SetActive(true);
			
			m_LoadingDescriptionText.gameObject.SetActive(true);
			
			ShowMiniSpinnerEvent();
			
			LoadingScreenShownEvent();
		}
		
		if (loadingStage == DatabaseUpdateLoadingStage.CheckingForUpdates)
		{
			m_Spinner.SetActive(true);
		}
		else
		{
			m_Spinner.SetActive(false);
		}
		
		m_CurrentDatabaseUpdateLoadingStage = loadingStage;
	}
	
	/// <summary>
	/// Does nothing when already hidden. Otherwise it drops all pending ids and fires any
	/// still-registered stage and full-complete callbacks before clearing them, so waiting callers
	/// are released even if not every id came back.
	/// </summary>
	private void OnForceHideLoadingScreen()
	{
		if (m_IsActive == true)
		{
			jalvibexDebug.Log("Hiding the loading screen!");
			
			m_RemainingCallbacks.Clear();
			LoadingStageCompleteCallbackEvent(m_CurrentLoadingStage);
			
			LoadingStageCompleteCallback = null;
			LoadingProgress = null;
			LoadingFullyCompleteCallbackEvent();
			
			LoadingFullyCompleteCallback = null;
	
			m_CurrentDatabaseUpdateLoadingStage = DatabaseUpdateLoadingStage.Count;
			
			m_IsActive = false;
			
			m_LoadingScreen.SetActive(false);
			
			m_LoadingDescriptionText.gameObject.SetActive(false);
			
			m_Spinner.SetActive(false);
 
			HideMiniSpinnerEvent();
			
			LoadingScreenHiddenEvent();
		}
	}
	
	/// <summary>
	/// The text is the translated loading string, then the scene name as returned by
	/// HelperFunctions.GetNiceSceneName, then an ellipsis.
	/// </summary>
	private void OnLoadingScene(string sceneName)
	{
		m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.Loading") + " " + HelperFunctions.GetNiceSceneName(sceneName) + "...";
	}

	private void OnSettingUpScene(string sceneName)
	{
		m_LoadingDescriptionText.text = I18nManager.GetTranslatedString("LoadingScreen.SettingUp") + " " + HelperFunctions.GetNiceSceneName(sceneName) + "...";
	}

	/// <summary>
	/// The value goes straight to the NGUI slider's sliderValue with no clamping here.
	/// </summary>
	private void OnSetProgressBarValue(float a_Value)
	{
		m_ProgressBar.sliderValue = a_Value;
	}

	/// <summary>
	/// Only tracks the mini spinner flag; a repeated show or hide returns early and changes
	/// nothing.
	/// </summary>
	private void OnShowMiniSpinner()
	{
		if (m_IsShowingMiniSpinner == true)
		{
			return;
		}

		m_IsShowingMiniSpinner = true;
	}

	private void OnHideMiniSpinner()
	{
		if (m_IsShowingMiniSpinner == false)
		{
			return;
		}

		m_IsShowingMiniSpinner = false;
	}
}
