// Stand-in for the Twitter plugin (TwitterAndroid, TwitterAndroidManager): nobody can log in, so login and posts fail on the next frame.
using System;
using UnityEngine;

public static class TwitterAndroidManager
{
	public static Action<string> loginDidSucceedEvent;
	public static Action<string> loginDidFailEvent;
	public static Action<object> requestSucceededEvent;
	public static Action<string> requestFailedEvent;
}

public static class TwitterAndroid
{
	public static void init(string a_ConsumerKey, string a_ConsumerSecret)
	{
		Debug.Log("TwitterAndroid.init");
	}

	public static bool isLoggedIn()
	{
		return false;
	}

	public static void showLoginDialog()
	{
		ServiceEvents.Post(() => { if (TwitterAndroidManager.loginDidFailEvent != null) TwitterAndroidManager.loginDidFailEvent("Twitter is not available"); });
	}

	public static void postUpdateWithImage(string a_Status, byte[] a_Image)
	{
		ServiceEvents.Post(() => { if (TwitterAndroidManager.requestFailedEvent != null) TwitterAndroidManager.requestFailedEvent("Not logged in"); });
	}
}
