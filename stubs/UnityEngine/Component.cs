// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: lookups, enabled state, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject m_GameObject;

		public Component() { }

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.m_Transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		internal override string GetName() { return m_GameObject == null ? base.GetName() : m_GameObject.name; }
		internal override void SetName(string a_Name) { if (m_GameObject == null) base.SetName(a_Name); else m_GameObject.name = a_Name; }

		public Component GetComponent(Type a_Type) { return m_GameObject.GetComponent(a_Type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component[] GetComponents(Type a_Type) { return m_GameObject.GetComponents(a_Type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type a_Type) { return m_GameObject.GetComponentInChildren(a_Type); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type a_Type, bool a_IncludeInactive) { return m_GameObject.GetComponentsInChildren(a_Type, a_IncludeInactive); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool a_IncludeInactive) { return m_GameObject.GetComponentsInChildren<T>(a_IncludeInactive); }

		public void SendMessage(string a_Method) { m_GameObject.SendMessage(a_Method); }
		public void SendMessage(string a_Method, object a_Value) { m_GameObject.SendMessage(a_Method, a_Value); }
		public void SendMessage(string a_Method, SendMessageOptions a_Options) { m_GameObject.SendMessage(a_Method, a_Options); }
		public void SendMessage(string a_Method, object a_Value, SendMessageOptions a_Options) { m_GameObject.SendMessage(a_Method, a_Value, a_Options); }
		public void BroadcastMessage(string a_Method, object a_Value = null, SendMessageOptions a_Options = SendMessageOptions.RequireReceiver) { m_GameObject.BroadcastMessage(a_Method, a_Value, a_Options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && m_GameObject != null)
					World.SyncBehaviour(mb, m_GameObject.IsLive);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool m_Awoken;
		[NonSerialized] internal bool m_On;       // OnEnable called and OnDisable not yet
		[NonSerialized] internal bool m_Started;
		[NonSerialized] internal bool m_StartQueued;

		public Coroutine StartCoroutine(IEnumerator a_Routine)
		{
			Coroutine c = new Coroutine(this, a_Routine);
			if (m_GameObject == null || !m_GameObject.IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				c.m_Done = true;
				return c;
			}
			World.s_Coroutines.Add(c);
			c.Advance();
			return c;
		}
	}
}
