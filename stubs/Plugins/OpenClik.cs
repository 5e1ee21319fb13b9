// Stand-in for OpenClik ads (OpenClikManager): records requests; no ad is ever ready.
using System;
using UnityEngine;

public class OpenClikManager
{
	public enum AdType { INTERSTITIAL }

	public static readonly OpenClikManager instance = new OpenClikManager();

	public void Request(AdType a_Type)
	{
		Debug.Log("OpenClikManager.Request(" + a_Type + ")");
	}

	public void Show(AdType a_Type)
	{
		Debug.Log("OpenClikManager.Show(" + a_Type + ")");
	}

	public void Hide()
	{
		Debug.Log("OpenClikManager.Hide");
	}

	public void CallWhenAdIsReady(Action<bool> a_Callback, float a_Timeout)
	{
		Debug.Log("OpenClikManager.CallWhenAdIsReady");
		ServiceEvents.Post(() => a_Callback(false));
	}
}
