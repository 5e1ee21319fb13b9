using System;
using UnityEngine;

// Builds one object the way a scene holds it: inspector values set before Awake, then activated.
public static class Make
{
	public static T Object<T>(string a_Name, Action<T> a_Setup = null) where T : Component
	{
		GameObject go = new GameObject(a_Name);
		go.SetActive(false);
		T component = go.AddComponent<T>();
		if (a_Setup != null)
			a_Setup(component);
		go.SetActive(true);
		return component;
	}
}
