// Stand-in for the Unity engine's player loop: object registry, lifecycle messages, frame order, destroys and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();     // scene objects in creation order
		internal static readonly List<GameObject> s_Prefabs = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, double>> s_Destroys = new List<KeyValuePair<Object, double>>();
		internal static readonly List<string> s_SceneNames = new List<string>();
		internal static readonly List<Action> s_SceneBuilders = new List<Action>();
		internal static string s_PendingLevel;
		internal static bool s_PendingAdditive;
		internal static AsyncOperation s_PendingOperation;
		internal static string s_LoadedLevelName = "";
		internal static int s_LoadedLevel = -1;
		internal static int s_Building;
		internal static bool s_Quit;
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		static readonly object[] s_NoArgs = new object[0];

		internal static void Clear()
		{
			// scene objects go as on quitting: OnDisable and OnDestroy, so static subscriptions end
			foreach (GameObject go in s_Objects.ToArray())
				if (go.m_Transform.m_Parent == null)
					DestroyNow(go);
			foreach (GameObject go in s_Objects)
				MarkDestroyed(go);
			foreach (GameObject go in s_Prefabs)
				foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
					MarkDestroyed(t.m_GameObject);
			s_Objects.Clear();
			s_Prefabs.Clear();
			s_StartQueue.Clear();
			s_Coroutines.Clear();
			s_Destroys.Clear();
			s_PendingLevel = null;
			s_PendingOperation = null;
			s_LoadedLevelName = "";
			s_LoadedLevel = -1;
			s_Building = 0;
			s_Quit = false;
		}

		static void MarkDestroyed(GameObject a_Go)
		{
			foreach (Component c in a_Go.m_Components)
				c.m_Destroyed = true;
			a_Go.m_Destroyed = true;
		}

		// Messages: found by name on the behaviour's type and its bases (any access level), cached per type.
		static MethodInfo[] Methods(Type a_Type, string a_Name)
		{
			lock (s_Methods)
			{
				Dictionary<string, MethodInfo[]> byName;
				if (!s_Methods.TryGetValue(a_Type, out byName))
					s_Methods[a_Type] = byName = new Dictionary<string, MethodInfo[]>();
				MethodInfo[] result;
				if (byName.TryGetValue(a_Name, out result))
					return result;
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = a_Type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == a_Name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
							list.Add(m);
				byName[a_Name] = result = list.ToArray();
				return result;
			}
		}

		// Calls the message on one behaviour; false when it has no such method.
		internal static bool Send(MonoBehaviour a_Mb, string a_Name, bool a_HasArg, object a_Arg, out object a_Result)
		{
			a_Result = null;
			MethodInfo[] ms = Methods(a_Mb.GetType(), a_Name);
			if (ms.Length == 0)
				return false;
			// a one-parameter method taking the value, else a parameterless one
			MethodInfo pick = null;
			object[] args = s_NoArgs;
			foreach (MethodInfo m in ms)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0 && pick == null)
					pick = m;
				else if (ps.Length == 1 && a_HasArg && (a_Arg == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(a_Arg)))
				{
					pick = m;
					args = new object[] { a_Arg };
					break;
				}
			}
			if (pick == null)
				return false;
			try
			{
				a_Result = pick.Invoke(a_Mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
			return true;
		}

		static void Message(MonoBehaviour a_Mb, string a_Name) { object ignored; Send(a_Mb, a_Name, false, null, out ignored); }

		internal static bool SendToObject(GameObject a_Go, string a_Name, object a_Value)
		{
			bool found = false;
			object ignored;
			foreach (Component c in a_Go.m_Components.ToArray())
				if (c is MonoBehaviour && !c.m_Destroyed)
					found |= Send((MonoBehaviour)c, a_Name, a_Value != null, a_Value, out ignored);
			return found;
		}

		internal static void SendToAll(string a_Name, bool a_HasArg, object a_Arg)
		{
			object ignored;
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_On)
					Send(mb, a_Name, a_HasArg, a_Arg, out ignored);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in s_Objects)
				foreach (Component c in go.m_Components)
					if (c is MonoBehaviour)
						list.Add((MonoBehaviour)c);
			return list;
		}

		// Lifecycle: brings every behaviour of the object and its children in line with its active state.
		internal static void Sync(GameObject a_Go)
		{
			foreach (Component c in a_Go.m_Components.ToArray())
				if (c is MonoBehaviour)
					SyncBehaviour((MonoBehaviour)c, a_Go.IsLive);
			foreach (Transform child in a_Go.m_Transform.m_Children.ToArray())
				Sync(child.m_GameObject);
		}

		internal static void SyncBehaviour(MonoBehaviour a_Mb, bool a_Live)
		{
			if (a_Mb.m_Destroyed || s_Building > 0)
				return;
			if (a_Live && !a_Mb.m_Awoken)
			{
				a_Mb.m_Awoken = true;
				Message(a_Mb, "Awake");
				if (a_Mb.m_Destroyed || !a_Mb.m_GameObject.IsLive)
					return;
			}
			bool want = a_Live && a_Mb.enabled;
			if (want && !a_Mb.m_On)
			{
				a_Mb.m_On = true;
				Message(a_Mb, "OnEnable");
				if (!a_Mb.m_Started && !a_Mb.m_StartQueued)
				{
					a_Mb.m_StartQueued = true;
					s_StartQueue.Add(a_Mb);
				}
			}
			else if (!want && a_Mb.m_On)
			{
				a_Mb.m_On = false;
				Message(a_Mb, "OnDisable");
			}
			if (!a_Live)
				StopCoroutines(a_Mb);
		}

		internal static void StopCoroutines(MonoBehaviour a_Mb)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, a_Mb))
					c.Kill();
		}

		internal static void MoveOutOfScene(GameObject a_Go)
		{
			a_Go.m_InScene = false;
			s_Objects.Remove(a_Go);
			foreach (Transform c in a_Go.m_Transform.m_Children)
				MoveOutOfScene(c.m_GameObject);
		}

		internal static List<Object> FindAll(Type a_Type)
		{
			List<Object> list = new List<Object>();
			foreach (GameObject go in s_Objects)
			{
				if (!go.activeInHierarchy)
					continue;
				if (a_Type.IsInstanceOfType(go))
					list.Add(go);
				foreach (Component c in go.m_Components)
					if (a_Type.IsInstanceOfType(c))
						list.Add(c);
			}
			return list;
		}

		internal static bool MatchesPath(GameObject a_Go, string a_Path)
		{
			if (a_Path.IndexOf('/') < 0)
				return a_Go.name == a_Path;
			bool absolute = a_Path.StartsWith("/");
			string[] parts = a_Path.Trim('/').Split('/');
			Transform t = a_Go.m_Transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.m_GameObject.name != parts[i])
					return false;
				t = t.m_Parent;
			}
			return !absolute || t == null;
		}

		// Destroy: deferred to the end of the frame (or a later one)
		internal static void QueueDestroy(Object a_Obj, float a_Delay) { s_Destroys.Add(new KeyValuePair<Object, double>(a_Obj, Time.s_Time + a_Delay)); }

		static void ProcessDestroys()
		{
			for (int i = 0; i < s_Destroys.Count; i++)
			{
				if (s_Destroys[i].Value > Time.s_Time)
					continue;
				Object o = s_Destroys[i].Key;
				s_Destroys.RemoveAt(i--);
				DestroyNow(o);
			}
		}

		internal static void DestroyNow(Object a_Obj)
		{
			if (Object.IsNull(a_Obj) || a_Obj is Transform)
				return;
			GameObject go = a_Obj as GameObject;
			Component comp = a_Obj as Component;
			if (go != null)
			{
				Transform t = go.m_Transform;
				DisableTree(t);
				DestroyTree(t);
				if (t.m_Parent != null)
					t.m_Parent.m_Children.Remove(t);
				t.m_Parent = null;
				return;
			}
			if (comp is MonoBehaviour)
			{
				Disable((MonoBehaviour)comp);
				if (((MonoBehaviour)comp).m_Awoken)
					Message((MonoBehaviour)comp, "OnDestroy");
			}
			if (comp != null && comp.m_GameObject != null)
				comp.m_GameObject.m_Components.Remove(comp);
			a_Obj.m_Destroyed = true;
		}

		static void Disable(MonoBehaviour a_Mb)
		{
			if (a_Mb.m_On)
			{
				a_Mb.m_On = false;
				Message(a_Mb, "OnDisable");
			}
			StopCoroutines(a_Mb);
		}

		static void DisableTree(Transform a_T)
		{
			foreach (Component c in a_T.m_GameObject.m_Components.ToArray())
				if (c is MonoBehaviour)
					Disable((MonoBehaviour)c);
			foreach (Transform c in a_T.m_Children.ToArray())
				DisableTree(c);
		}

		static void DestroyTree(Transform a_T)
		{
			foreach (Transform c in a_T.m_Children.ToArray())
				DestroyTree(c);
			GameObject go = a_T.m_GameObject;
			if (go.m_Destroyed)
				return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
					Message(mb, "OnDestroy");
				c.m_Destroyed = true;
			}
			go.m_Destroyed = true;
			s_Objects.Remove(go);
			s_Prefabs.Remove(go);
		}

		// Scenes
		internal static void RequestLoad(string a_Name, bool a_Additive, AsyncOperation a_Op)
		{
			s_PendingLevel = a_Name;
			s_PendingAdditive = a_Additive;
			s_PendingOperation = a_Op;
		}

		internal static void ProcessLevelLoad()
		{
			if (s_PendingLevel == null)
				return;
			string name = s_PendingLevel;
			bool additive = s_PendingAdditive;
			AsyncOperation op = s_PendingOperation;
			s_PendingLevel = null;
			s_PendingOperation = null;
			int index = s_SceneNames.IndexOf(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
					if (go.m_Transform.m_Parent == null && !go.m_DontDestroyOnLoad)
						DestroyNow(go);
				s_LoadedLevelName = name;
				s_LoadedLevel = index;
				Time.LevelLoaded();
			}
			s_Building++;
			try
			{
				s_SceneBuilders[index]();
			}
			finally
			{
				s_Building--;
			}
			foreach (GameObject go in s_Objects.ToArray())
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour)
						SyncBehaviour((MonoBehaviour)c, go.IsLive);
			if (op != null)
				op.m_Done = true;
			if (!additive)
				SendToAll("OnLevelWasLoaded", true, index);
		}

		// One frame: Starts, Update, coroutines, LateUpdate, the cameras' render messages, OnGUI, end-of-frame coroutines, destroys, level load.
		internal static void Step()
		{
			Time.Advance();
			object result;
			while (s_StartQueue.Count > 0)
			{
				MonoBehaviour mb = s_StartQueue[0];
				s_StartQueue.RemoveAt(0);
				mb.m_StartQueued = false;
				if (mb.m_Destroyed || mb.m_Started || !mb.m_On)
					continue;
				mb.m_Started = true;
				if (Send(mb, "Start", false, null, out result) && result is IEnumerator)
					mb.StartCoroutine((IEnumerator)result);
			}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_On && mb.m_Started && !mb.m_Destroyed)
					Message(mb, "Update");
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && !c.m_EndOfFrame && c.Ready)
					c.Advance();
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_On && mb.m_Started && !mb.m_Destroyed)
					Message(mb, "LateUpdate");
			foreach (Camera camera in Camera.allCameras)
				foreach (Component c in camera.gameObject.m_Components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_On)
					{
						Message((MonoBehaviour)c, "OnPreRender");
						Message((MonoBehaviour)c, "OnPostRender");
					}
			foreach (MonoBehaviour mb in Behaviours())
				if (mb.m_On && mb.m_Started && !mb.m_Destroyed)
					Message(mb, "OnGUI");
			foreach (Coroutine c in s_Coroutines.ToArray())
				if (!c.m_Done && c.m_EndOfFrame)
					c.Advance();
			Input.EndFrame();
			ProcessDestroys();
			ProcessLevelLoad();
		}
	}
}
