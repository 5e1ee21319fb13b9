// Stand-in for the Unity engine's GameObject: components, activation cascade, tags, lookup and messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		[NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
		[NonSerialized] internal Transform m_Transform;
		[NonSerialized] internal bool m_ActiveSelf = true;
		[NonSerialized] internal bool m_InScene;
		[NonSerialized] internal bool m_DontDestroyOnLoad;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string a_Name) : this(a_Name, true) { }

		internal GameObject(string a_Name, bool a_InScene)
		{
			name = a_Name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (a_InScene)
			{
				m_InScene = true;
				World.s_Objects.Add(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf)
						return false;
				return true;
			}
		}

		[Obsolete("use SetActive / activeInHierarchy")]
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		// live: a scene object, not destroyed, active in hierarchy
		internal bool IsLive { get { return m_InScene && !m_Destroyed && activeInHierarchy; } }

		public void SetActive(bool a_Value)
		{
			if (m_ActiveSelf == a_Value)
				return;
			m_ActiveSelf = a_Value;
			World.Sync(this);
		}

		[Obsolete("use SetActive")]
		public void SetActiveRecursively(bool a_Value)
		{
			SetFlagRecursively(m_Transform, a_Value);
			World.Sync(this);
		}

		static void SetFlagRecursively(Transform a_T, bool a_Value)
		{
			a_T.m_GameObject.m_ActiveSelf = a_Value;
			foreach (Transform c in a_T.m_Children)
				SetFlagRecursively(c, a_Value);
		}

		public Component AddComponent(Type a_Type)
		{
			Component c = (Component)Activator.CreateInstance(a_Type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
				World.SyncBehaviour(mb, IsLive);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type a_Type)
		{
			foreach (Component c in m_Components)
				if (a_Type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component[] GetComponents(Type a_Type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
				if (a_Type.IsInstanceOfType(c) && !c.m_Destroyed)
					list.Add(c);
			return list.ToArray();
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		static T[] Cast<T>(Component[] a_Components)
		{
			T[] result = new T[a_Components.Length];
			Array.Copy(a_Components, result, result.Length);
			return result;
		}

		public Component GetComponentInChildren(Type a_Type)
		{
			Component[] all = GetComponentsInChildren(a_Type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type a_Type, bool a_IncludeInactive)
		{
			List<Component> list = new List<Component>();
			Collect(m_Transform, a_Type, a_IncludeInactive, list);
			return list.ToArray();
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), a_IncludeInactive)); }

		static void Collect(Transform a_T, Type a_Type, bool a_IncludeInactive, List<Component> a_List)
		{
			GameObject go = a_T.m_GameObject;
			if (!a_IncludeInactive && !go.activeInHierarchy)
				return;
			a_List.AddRange(go.GetComponents(a_Type));
			foreach (Transform c in a_T.m_Children)
				Collect(c, a_Type, a_IncludeInactive, a_List);
		}

		public void SendMessage(string a_Method) { SendMessage(a_Method, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string a_Method, object a_Value) { SendMessage(a_Method, a_Value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string a_Method, SendMessageOptions a_Options) { SendMessage(a_Method, null, a_Options); }

		public void SendMessage(string a_Method, object a_Value, SendMessageOptions a_Options)
		{
			bool found = activeInHierarchy && World.SendToObject(this, a_Method, a_Value);
			if (!found && a_Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + a_Method + " has no receiver!");
		}

		public void BroadcastMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver)
		{
			bool found = Broadcast(this, a_Method, a_Value);
			if (!found && a_Options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + a_Method + " has no receiver!");
		}

		static bool Broadcast(GameObject a_Go, string a_Method, object a_Value)
		{
			if (!a_Go.activeInHierarchy)
				return false;
			bool found = World.SendToObject(a_Go, a_Method, a_Value);
			foreach (Transform c in a_Go.m_Transform.m_Children.ToArray())
				found |= Broadcast(c.m_GameObject, a_Method, a_Value);
			return found;
		}

		public static GameObject Find(string a_Name)
		{
			foreach (GameObject go in World.s_Objects.ToArray())
				if (go.activeInHierarchy && World.MatchesPath(go, a_Name))
					return go;
			return null;
		}

		public static GameObject FindGameObjectWithTag(string a_Tag)
		{
			foreach (GameObject go in World.s_Objects.ToArray())
				if (go.tag == a_Tag && go.activeInHierarchy)
					return go;
			return null;
		}

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}
}
