// Stand-in for the Facebook plugin (Facebook, FacebookAndroid, FacebookiOS, FacebookManager): logins open a local session, reauthorisations and image posts succeed, answered on the next frame.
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

	// One session for the device, whichever platform class opened it.
	internal static bool m_SessionValid = false;
	internal static List<object> m_Permissions = new List<object>();

	internal static void OpenSession(string[] a_Permissions)
	{
		Debug.Log("Facebook: session opened for the local user");
		m_SessionValid = true;
		if (a_Permissions != null) m_Permissions.AddRange(a_Permissions);
		ServiceEvents.Post(() => { if (sessionOpenedEvent != null) sessionOpenedEvent(); });
	}

	internal static void Reauthorize(string[] a_Permissions)
	{
		m_Permissions.AddRange(a_Permissions);
		ServiceEvents.Post(() => { if (reauthorizationSucceededEvent != null) reauthorizationSucceededEvent(); });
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
		return FacebookManager.m_SessionValid;
	}

	public static void login()
	{
		FacebookManager.OpenSession(null);
	}

	public static void loginWithReadPermissions(string[] a_Permissions)
	{
		FacebookManager.OpenSession(a_Permissions);
	}

	public static void reauthorizeWithPublishPermissions(string[] a_Permissions, FacebookSessionDefaultAudience a_Audience)
	{
		FacebookManager.Reauthorize(a_Permissions);
	}

	public void postImage(byte[] a_Image, string a_Message, Action<string, object> a_Completion)
	{
		Debug.Log("Facebook.postImage(" + a_Message + ")");
		ServiceEvents.Post(() => a_Completion(null, new Dictionary<string, object> { { "id", "1" } }));
	}
}

public static class FacebookAndroid
{
	public static List<object> getSessionPermissions()
	{
		return new List<object>(FacebookManager.m_Permissions);
	}
}

public static class FacebookiOS
{
	public static void showDialog(string a_Method, Dictionary<string, string> a_Parameters)
	{
		Debug.Log("FacebookiOS.showDialog(" + a_Method + ")");
	}
}
