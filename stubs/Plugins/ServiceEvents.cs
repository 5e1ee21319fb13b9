// Stand-in helper shared by the platform service stand-ins: holds their callbacks and raises each one on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServiceEvents : MonoBehaviour
{
	private static ServiceEvents m_Instance;

	private List<KeyValuePair<int, Action>> m_Pending = new List<KeyValuePair<int, Action>>();

	// Queues a_Event for the first frame after this one; a new world (EngineHost.Reset) drops what is pending.
	public static void Post(Action a_Event)
	{
		if (m_Instance == null)
		{
			GameObject go = new GameObject("ServiceEvents");
			DontDestroyOnLoad(go);
			m_Instance = go.AddComponent<ServiceEvents>();
		}
		m_Instance.m_Pending.Add(new KeyValuePair<int, Action>(Time.frameCount, a_Event));
	}

	private void Update()
	{
		List<KeyValuePair<int, Action>> due = m_Pending.FindAll(p => p.Key < Time.frameCount);
		m_Pending.RemoveAll(p => p.Key < Time.frameCount);
		foreach (KeyValuePair<int, Action> item in due)
		{
			item.Value();
		}
	}
}
