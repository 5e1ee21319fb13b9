// Stand-in host API for the Unity engine: runs frames of the simulated world, registers scene builders, resets state for tests.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static float FrameStep = 1f / 30f;
		public static List<string> Log = new List<string>();
		public static bool Quiet;
		public static string DataPath = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
		public static NetworkReachability InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static List<string> OpenedUrls = new List<string>();
		public static event Action<string, object[]> ExternalCallReceived;

		public static void Reset()
		{
			World.Clear();
			Time.Reset();
			PlayerPrefs.DeleteAll();
			lock (Log)
				Log.Clear();
			lock (OpenedUrls)
				OpenedUrls.Clear();
			Random.seed = 0;
			Input.Reset();
			Application.Reset();
			QualitySettings.currentLevel = QualityLevel.Good;
			InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		public static void RegisterScene(string a_Name, Action a_Build)
		{
			int i = World.s_SceneNames.IndexOf(a_Name);
			if (i >= 0)
				World.s_SceneBuilders[i] = a_Build;
			else
			{
				World.s_SceneNames.Add(a_Name);
				World.s_SceneBuilders.Add(a_Build);
			}
		}

		public static void LoadScene(string a_Name)
		{
			Application.LoadLevel(a_Name);
			World.ProcessLevelLoad();
		}

		public static void Step() { World.Step(); }

		public static void RunFrames(int a_Count)
		{
			for (int i = 0; i < a_Count && !World.s_Quit; i++)
				World.Step();
		}

		public static bool RunUntil(Func<bool> a_Condition, int a_MaxFrames = 3000)
		{
			for (int i = 0; i < a_MaxFrames && !World.s_Quit; i++)
			{
				if (a_Condition())
					return true;
				World.Step();
			}
			return a_Condition();
		}

		public static void RunSeconds(float a_Seconds)
		{
			double end = Time.s_Unscaled + a_Seconds - FrameStep * 0.001;
			while (Time.s_Unscaled < end && !World.s_Quit)
				World.Step();
		}

		public static GameObject NewPrefab(string a_Name)
		{
			GameObject go = new GameObject(a_Name, false);
			World.s_Prefabs.Add(go);
			return go;
		}

		public static void Click(GameObject a_Go)
		{
			if (!Clickable(a_Go))
				return;
			a_Go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			a_Go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			a_Go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}

		// The immediate-mode GUI button of that label answers true in the next frame's OnGUI; false when none took it.
		public static bool ClickGUI(string a_Label)
		{
			GUI.s_Clicked = a_Label;
			World.Step();
			bool taken = GUI.s_Clicked == null;
			GUI.s_Clicked = null;
			return taken;
		}

		public static bool HasScene(string a_Name) { return World.s_SceneNames.Contains(a_Name); }

		public static void Press(GameObject a_Go, bool a_Pressed)
		{
			if (Clickable(a_Go))
				a_Go.SendMessage("OnPress", a_Pressed, SendMessageOptions.DontRequireReceiver);
		}

		static bool Clickable(GameObject a_Go)
		{
			if (a_Go == null || !a_Go.activeInHierarchy)
				return false;
			Collider c = a_Go.GetComponent<Collider>();
			return c == null || c.enabled;
		}

		public static GameObject Find(string a_NameOrPath)
		{
			foreach (GameObject go in World.s_Objects.ToArray())
				if (!go.m_Destroyed && World.MatchesPath(go, a_NameOrPath))
					return go;
			return null;
		}

		public static void SendApplicationPause(bool a_Paused) { World.SendToAll("OnApplicationPause", true, a_Paused); }

		internal static void RaiseExternalCall(string a_Function, object[] a_Args)
		{
			Action<string, object[]> handler = ExternalCallReceived;
			if (handler != null)
				handler(a_Function, a_Args);
		}
	}
}
