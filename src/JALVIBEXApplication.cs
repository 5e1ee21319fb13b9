/*
 * A static front over UnityEngine.Application that mostly forwards each property and call, and
 * adds a routed scene change. LoadLevelThroughBlank stores the target name, resets the loading
 * screen and loads "scBlankScene". BlankSceneScript in that scene waits for asset bundles and
 * streaming, then loads the stored level and clears isInBlankScene. OnLevelWasLoaded, subscribed
 * by that script, moves the progress bar on once the target arrives.
 */
using UnityEngine;
using System.Collections;

public class JALVIBEXApplication
{
	/// <summary>
	/// Set by LoadLevel(string) and refreshed by loadedLevelName whenever Unity returns a nonempty
	/// name.
	/// </summary>
	static string m_LoadedLevelName;
	
	public static int loadedLevel {
		get { return Application.loadedLevel; }
	}
	
	public static string loadedLevelName {
		get {
			
			// An empty name from Unity leaves the cached value in place, so the getter returns the
			// last known name, or null if none is known yet.
			if (!string.IsNullOrEmpty( Application.loadedLevelName )) {
				m_LoadedLevelName = Application.loadedLevelName;
			}
			
			return m_LoadedLevelName;
		}
	}

	public static bool isLoadingLevel {
		get { return Application.isLoadingLevel; }
	}

	public static int levelCount {
		get { return Application.levelCount; }
	}

	public static int streamedBytes {
		get { return Application.streamedBytes; }
	}

	public static bool isPlaying {
		get { return Application.isPlaying; }
	}
	
	public static bool isEditor {
		get { return Application.isEditor; }
	}

	public static bool isWebPlayer {
		get { return Application.isWebPlayer; }
	}
	
	public static RuntimePlatform platform {
		get { return Application.platform; }
	}

	public static bool runInBackground {
		get { return Application.runInBackground; }
		set { Application.runInBackground = value; }
	}

	public static string dataPath {
		get { return Application.dataPath; }
	}

	public static string streamingAssetsPath {
		get { return Application.streamingAssetsPath; }
	}

	public static string persistentDataPath {
		get { return Application.persistentDataPath; }
	}
	
	public static string temporaryCachePath {
		get { return Application.temporaryCachePath; }
	}

	public static string srcValue {
		get { return Application.srcValue; }
	}

	public static string absoluteURL {
		get { return Application.absoluteURL; }
	}

	public static string unityVersion {
		get { return Application.unityVersion; }
	}

	public static bool webSecurityEnabled {
		get { return Application.webSecurityEnabled; }
	}

	public static int targetFrameRate {
		get { return Application.targetFrameRate; }
		set { Application.targetFrameRate = value; }
	}

	public static SystemLanguage systemLanguage {
		get { return Application.systemLanguage; }
	}

	public static ThreadPriority backgroundLoadingPriority {
		get { return Application.backgroundLoadingPriority; }
		set { Application.backgroundLoadingPriority = value; }
	}
	
	public static NetworkReachability internetReachability {
		get { return Application.internetReachability; }
	}

	public static bool genuine {
		get { return Application.genuine; }
	}
	
	public static bool genuineCheckAvailable {
		get { return Application.genuineCheckAvailable; }
	}

	public static void Quit()
	{
		Application.Quit();
	}
	
	public static void CancelQuit()
	{
		Application.CancelQuit();
	}
	
	public static void LoadLevel(string name)
	{
		// Recorded before loading, so loadedLevelName can report it when Unity's own name is
		// empty.
		m_LoadedLevelName = name;
		
		Application.LoadLevel(name);
	}
	/// <summary>
	/// The index overload leaves the cached name unchanged.
	/// </summary>
	public static void LoadLevel(int index)
	{
		Application.LoadLevel(index);
	}

	public static void LoadLevelAsync(string levelName)
	{
		Application.LoadLevelAsync(levelName);
	}
	
	public static void LoadLevelAsync(int index)
	{
		Application.LoadLevelAsync(index);
	}
	
	public static void LoadLevelAdditiveAsync(string levelName)
	{
		Application.LoadLevelAdditiveAsync(levelName);
	}
	
	public static void LoadLevelAdditiveAsync(int index)
	{
		Application.LoadLevelAdditiveAsync(index);
	}

	public static void LoadLevelAdditive(string name)
	{
		Application.LoadLevelAdditive(name);
	}
	
	public static void LoadLevelAdditive(int index)
	{
		Application.LoadLevelAdditive(index);
	}

	public static float GetStreamProgressForLevel(string levelName)
	{
		return Application.GetStreamProgressForLevel(levelName);
	}
	
	public static float GetStreamProgressForLevel(int levelIndex)
	{
		return Application.GetStreamProgressForLevel(levelIndex);
	}
	
	public static bool CanStreamedLevelBeLoaded(string levelName)
	{
		return Application.CanStreamedLevelBeLoaded(levelName);
	}

	public static bool CanStreamedLevelBeLoaded(int levelIndex)
	{
		return Application.CanStreamedLevelBeLoaded(levelIndex);
	}
	
	public static void CaptureScreenshot (string filename, int superSize = 0)
	{
		Application.CaptureScreenshot(filename,superSize);
	}
	
	public static void ExternalCall(string functionName, params object[] args)
	{
		Application.ExternalCall(functionName, args);
	}
	
	public static void ExternalEval(string script)
	{
		Application.ExternalEval(script);
	}
	
	public static void OpenURL(string url)
	{
		Application.OpenURL(url);
	}
	
	public static void RegisterLogCallback( Application.LogCallback handler)
	{
		Application.RegisterLogCallback(handler);
	}

	public static void RegisterLogCallbackThreaded( Application.LogCallback handler)
	{
		Application.RegisterLogCallbackThreaded(handler);
	}
	
	public static AsyncOperation RequestUserAuthorization( UserAuthorization mode )
	{
		return Application.RequestUserAuthorization(mode);
	}
	
	public static bool HasUserAuthorization( UserAuthorization mode )
	{
		return Application.HasUserAuthorization(mode);
	}

	
	/// <summary>
	/// Set to true by LoadLevelThroughBlank and back to false by the blank scene once it has
	/// started the target load.
	/// </summary>
	public static bool isInBlankScene
	{
		get;
		set;
	}
	/// <summary>
	/// Read every frame by the blank scene to choose the asset bundles and the level to load.
	/// </summary>
	public static string levelToLoadAfterBlank
	{
		get;
		set;
	}
	
	public static void LoadLevelThroughBlank( string a_Name )
	{
		LoadingScreen.NotifyLoadingScene(a_Name);
		
		// Progress stages: 0.0 here, 0.2 when the blank scene wakes, and 0.7 in OnLevelWasLoaded.
		LoadingScreen.UpdateProgressBarValue(0.0f);
		
		levelToLoadAfterBlank = a_Name;
		
		Application.LoadLevel( "scBlankScene" );
		
		isInBlankScene = true;
	}
	
	public static void LoadLevelThroughBlankDelayed( string a_Name, float a_Delay, System.Action a_Callback )
	{
		// A positive delay is handed to a coroutine on PersistentScript.m_Instance, so that
		// instance must exist. A zero or negative delay runs the callback and loads at once.
		if(a_Delay > 0.0f)
		{
			PersistentScript.m_Instance.StartCoroutine( LoadLevelThroughBlankDelayedCoroutine( a_Name, a_Delay, a_Callback ) );
			return;
		}
		
		if(a_Callback != null)
		{
			a_Callback();
		}
		
		LoadLevelThroughBlank( a_Name );
	}
	
	static IEnumerator LoadLevelThroughBlankDelayedCoroutine( string a_Name, float a_Delay, System.Action a_Callback )
	{
		// Notify loading screen that we're going to load a scene.
		LoadingScreen.NotifyLoadingScene(a_Name);
		
		LoadingScreen.UpdateProgressBarValue(0.0f);
		
		// The loading screen is notified before the wait and again inside LoadLevelThroughBlank,
		// which resets progress to 0 both times. The callback runs only after the wait.
		yield return PersistentScript.m_Instance.StartCoroutine( HelperFunctions.WaitForSecondsRealtime( a_Delay ) );
		
		if(a_Callback != null)
		{
			a_Callback.Invoke();
		}
		
		LoadLevelThroughBlank( a_Name );
	}

	/// <summary>
	/// Returns 0.7 on an iPad, 1.0 on other iPhone-player devices and on unlisted platforms, and
	/// 5.0 on Android; because IsIPadDevice returns false, every iOS device gets 1.0.
	/// </summary>
	public static float TouchMultiplier()
	{
		// Set how sensitive the touch is based on the device.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if(JALVIBEXQuality.IsIPadDevice())
			{
				return 0.7f;
			}
			return 1.0f;
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			return 5.0f;
		}
		return 1.0f;
	}
	
	public static void OnLevelWasLoaded()
	{
		// Unsubscribes itself, so each subscription made by the blank scene fires only once.
		PersistentScript.OnLevelLoad -= new System.Action(OnLevelWasLoaded);
		
		LoadingScreen.NotifySettingUpScene( levelToLoadAfterBlank );
		
		LoadingScreen.UpdateProgressBarValue(0.7f);
	}
}
