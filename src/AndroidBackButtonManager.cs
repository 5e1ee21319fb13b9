using System.Collections.Generic;
using UnityEngine;

public class AndroidBackButtonManager : MonoBehaviour
{
	public delegate void BackButtonCallback(ref bool a_Handled);

	private static List<BackButtonCallback> m_Callbacks = new List<BackButtonCallback>();

	public static void RegisterCallback(BackButtonCallback a_Callback)
	{
		m_Callbacks.Remove(a_Callback);
		m_Callbacks.Add(a_Callback);
	}

	public static void DeregisterCallback(BackButtonCallback a_Callback)
	{
		m_Callbacks.Remove(a_Callback);
	}

	// The Back key goes to the newest callback first; each sees whether an earlier one handled it.
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			bool handled = false;
			List<BackButtonCallback> callbacks = new List<BackButtonCallback>(m_Callbacks);
			for (int i = callbacks.Count - 1; i >= 0; i--)
				callbacks[i](ref handled);
		}
	}
}
