// Stand-in for the Twitter plugin (TwitterAndroid, TwitterAndroidManager): logs in a local user and posts succeed, answered on the next frame.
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
	public const string LOCAL_USER_NAME = "LocalPlayer";

	private static bool m_LoggedIn = false;

	public static void init(string a_ConsumerKey, string a_ConsumerSecret)
	{
		Debug.Log("TwitterAndroid.init");
	}

	public static bool isLoggedIn()
	{
		return m_LoggedIn;
	}

	public static void showLoginDialog()
	{
		Debug.Log("TwitterAndroid.showLoginDialog: logged in as " + LOCAL_USER_NAME);
		m_LoggedIn = true;
		ServiceEvents.Post(() => { if (TwitterAndroidManager.loginDidSucceedEvent != null) TwitterAndroidManager.loginDidSucceedEvent(LOCAL_USER_NAME); });
	}

	public static void postUpdateWithImage(string a_Status, byte[] a_Image)
	{
		Debug.Log("TwitterAndroid.postUpdateWithImage(" + a_Status + ")");
		ServiceEvents.Post(() => { if (TwitterAndroidManager.requestSucceededEvent != null) TwitterAndroidManager.requestSucceededEvent(a_Status); });
	}
}
