// Stand-in for the Facebook plugin (Facebook, FacebookAndroid, FacebookiOS, FacebookManager): no session can open, so logins and reauthorisations fail on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum FacebookSessionDefaultAudience { None, OnlyMe, Friends, Everyone }

public static class FacebookManager
{
	public static Action sessionOpenedEvent;
	public static Action<string> loginFailedEvent;
	public static Action reauthorizationSucceededEvent;
	public static Action<string> reauthorizationFailedEvent;

	internal static void LoginFailed()
	{
		ServiceEvents.Post(() => { if (loginFailedEvent != null) loginFailedEvent("Facebook is not available"); });
	}

	internal static void ReauthorizationFailed()
	{
		ServiceEvents.Post(() => { if (reauthorizationFailedEvent != null) reauthorizationFailedEvent("Facebook is not available"); });
	}
}

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public static void init(bool a_AllowLoginUI)
	{
		Debug.Log("Facebook.init");
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static void login()
	{
		FacebookManager.LoginFailed();
	}

	public static void loginWithReadPermissions(string[] a_Permissions)
	{
		FacebookManager.LoginFailed();
	}

	public static void reauthorizeWithPublishPermissions(string[] a_Permissions, FacebookSessionDefaultAudience a_Audience)
	{
		FacebookManager.ReauthorizationFailed();
	}

	public void postImage(byte[] a_Image, string a_Message, Action<string, object> a_Completion)
	{
		ServiceEvents.Post(() => a_Completion("error", null));
	}
}

public static class FacebookAndroid
{
	public static void init(bool a_AllowLoginUI)
	{
		Debug.Log("FacebookAndroid.init");
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static void login()
	{
		FacebookManager.LoginFailed();
	}

	public static void loginWithReadPermissions(string[] a_Permissions)
	{
		FacebookManager.LoginFailed();
	}

	public static void reauthorizeWithPublishPermissions(string[] a_Permissions, FacebookSessionDefaultAudience a_Audience)
	{
		FacebookManager.ReauthorizationFailed();
	}

	public static List<object> getSessionPermissions()
	{
		return new List<object>();
	}

	public static void showDialog(string a_Method, Dictionary<string, string> a_Parameters)
	{
		Debug.Log("FacebookAndroid.showDialog(" + a_Method + ")");
	}
}

public static class FacebookiOS
{
	public static void showDialog(string a_Method, Dictionary<string, string> a_Parameters)
	{
		Debug.Log("FacebookiOS.showDialog(" + a_Method + ")");
	}
}
