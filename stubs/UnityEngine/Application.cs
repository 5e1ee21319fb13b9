// Stand-in for the Unity engine's Application: an iPhone player; scene loads through the registered builders, URLs logged and, with external calls, recorded.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class Application
	{
		public delegate void LogCallback(string a_Condition, string a_StackTrace, LogType a_Type);

		static LogCallback s_LogCallback;
		static LogCallback s_LogCallbackThreaded;

		public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isWebPlayer { get { return false; } }
		public static string unityVersion { get { return "4.3.4f1"; } }

		public static string persistentDataPath
		{
			get
			{
				Directory.CreateDirectory(EngineHost.DataPath);
				return EngineHost.DataPath;
			}
		}

		public static string dataPath { get { return persistentDataPath; } }
		public static string streamingAssetsPath { get { return Path.Combine(persistentDataPath, "Raw"); } }
		public static string temporaryCachePath { get { return Path.GetTempPath(); } }
		public static NetworkReachability internetReachability { get { return EngineHost.InternetReachability; } }
		public static string absoluteURL { get { return ""; } }
		public static string srcValue { get { return ""; } }
		public static bool webSecurityEnabled { get { return false; } }
		public static bool genuine { get { return true; } }
		public static bool genuineCheckAvailable { get { return false; } }
		public static int streamedBytes { get { return 0; } }
		public static bool runInBackground;
		public static int targetFrameRate = -1;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }

		public static string loadedLevelName { get { return World.s_LoadedLevelName; } }
		public static int loadedLevel { get { return World.s_LoadedLevel; } }
		public static int levelCount { get { return World.s_SceneNames.Count; } }
		public static bool isLoadingLevel { get { return World.s_PendingLevel != null || World.s_Building > 0; } }

		static string LevelName(int a_Index)
		{
			if (a_Index >= 0 && a_Index < World.s_SceneNames.Count)
				return World.s_SceneNames[a_Index];
			return "#" + a_Index;
		}

		public static void LoadLevel(string a_Name) { World.RequestLoad(a_Name, false, null); }
		public static void LoadLevel(int a_Index) { LoadLevel(LevelName(a_Index)); }
		public static void LoadLevelAdditive(string a_Name) { World.RequestLoad(a_Name, true, null); }
		public static void LoadLevelAdditive(int a_Index) { LoadLevelAdditive(LevelName(a_Index)); }
		public static AsyncOperation LoadLevelAsync(string a_Name) { return Request(a_Name, false); }
		public static AsyncOperation LoadLevelAsync(int a_Index) { return Request(LevelName(a_Index), false); }
		public static AsyncOperation LoadLevelAdditiveAsync(string a_Name) { return Request(a_Name, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int a_Index) { return Request(LevelName(a_Index), true); }

		static AsyncOperation Request(string a_Name, bool a_Additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.m_Done = false;
			World.RequestLoad(a_Name, a_Additive, op);
			return op;
		}

		public static bool CanStreamedLevelBeLoaded(string a_Name) { return World.s_SceneNames.Contains(a_Name); }
		public static bool CanStreamedLevelBeLoaded(int a_Index) { return a_Index >= 0 && a_Index < World.s_SceneNames.Count; }
		public static float GetStreamProgressForLevel(string a_Name) { return CanStreamedLevelBeLoaded(a_Name) ? 1f : 0f; }
		public static float GetStreamProgressForLevel(int a_Index) { return CanStreamedLevelBeLoaded(a_Index) ? 1f : 0f; }

		public static void OpenURL(string a_Url) { Debug.Log("Application.OpenURL(" + a_Url + ")"); lock (EngineHost.OpenedUrls) EngineHost.OpenedUrls.Add(a_Url); }
		public static void ExternalCall(string a_Function, params object[] a_Args) { EngineHost.RaiseExternalCall(a_Function, a_Args); }
		public static void ExternalEval(string a_Script) { }
		public static void Quit() { World.s_Quit = true; }
		public static void CancelQuit() { World.s_Quit = false; }

		public static void CaptureScreenshot(string a_File) { CaptureScreenshot(a_File, 1); }

		public static void CaptureScreenshot(string a_File, int a_SuperSize)
		{
			string path = Path.IsPathRooted(a_File) ? a_File : Path.Combine(persistentDataPath, a_File);
			File.WriteAllBytes(path, Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAQAAAC1HAwCAAAAC0lEQVR42mNkYAAAAAYAAjCB0C8AAAAASUVORK5CYII="));
		}

		public static void RegisterLogCallback(LogCallback a_Handler) { s_LogCallback = a_Handler; }
		public static void RegisterLogCallbackThreaded(LogCallback a_Handler) { s_LogCallbackThreaded = a_Handler; }

		internal static void Reset() { s_LogCallback = s_LogCallbackThreaded = null; }

		internal static void RaiseLog(string a_Text, LogType a_Type)
		{
			LogCallback a = s_LogCallback, b = s_LogCallbackThreaded;
			if (a != null)
				a(a_Text, "", a_Type);
			if (b != null)
				b(a_Text, "", a_Type);
		}

		public static AsyncOperation RequestUserAuthorization(UserAuthorization a_Mode) { return new AsyncOperation(); }
		public static bool HasUserAuthorization(UserAuthorization a_Mode) { return false; }
	}
}
