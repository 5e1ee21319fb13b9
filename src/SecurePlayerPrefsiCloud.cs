/*
 * The same PlayerPrefs store as SecurePlayerPrefs, for values that a device would also share through
 * iCloud (progress, scores, the game save). There is no cloud here, so only the local store is used.
 * The bool taken by a getter asks for the value read to be written to the log.
 */
using UnityEngine;

public class SecurePlayerPrefsiCloud
{
	public static string GetString(string a_Key, string a_Default, bool a_Log)
	{
		return Logged(a_Key, PlayerPrefs.GetString(a_Key, a_Default), a_Log);
	}

	public static void SetString(string a_Key, string a_Value)
	{
		PlayerPrefs.SetString(a_Key, a_Value);
	}

	public static int GetInt(string a_Key, int a_Default, bool a_Log)
	{
		return Logged(a_Key, PlayerPrefs.GetInt(a_Key, a_Default), a_Log);
	}

	public static void SetInt(string a_Key, int a_Value)
	{
		PlayerPrefs.SetInt(a_Key, a_Value);
	}

	public static float GetFloat(string a_Key, float a_Default, bool a_Log)
	{
		return Logged(a_Key, PlayerPrefs.GetFloat(a_Key, a_Default), a_Log);
	}

	public static void SetFloat(string a_Key, float a_Value)
	{
		PlayerPrefs.SetFloat(a_Key, a_Value);
	}

	public static void DeleteKey(string a_Key)
	{
		PlayerPrefs.DeleteKey(a_Key);
	}

	static T Logged<T>(string a_Key, T a_Value, bool a_Log)
	{
		if (a_Log)
			Debug.Log("SecurePlayerPrefsiCloud: " + a_Key + " = " + a_Value);
		return a_Value;
	}
}
