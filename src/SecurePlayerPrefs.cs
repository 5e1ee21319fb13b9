/*
 * The game's own store for settings and cached data, kept in PlayerPrefs. Values read back exactly
 * as written. The bool taken by a getter asks for the value read to be written to the log.
 */
using UnityEngine;

public class SecurePlayerPrefs
{
	public static bool HasKey(string a_Key)
	{
		return PlayerPrefs.HasKey(a_Key);
	}

	public static string GetString(string a_Key, string a_Default)
	{
		return GetString(a_Key, a_Default, false);
	}

	public static string GetString(string a_Key, string a_Default, bool a_Log)
	{
		string value = PlayerPrefs.GetString(a_Key, a_Default);
		if (a_Log)
			Debug.Log("SecurePlayerPrefs: " + a_Key + " = " + value);
		return value;
	}

	public static void SetString(string a_Key, string a_Value)
	{
		PlayerPrefs.SetString(a_Key, a_Value);
	}

	public static int GetInt(string a_Key)
	{
		return PlayerPrefs.GetInt(a_Key, 0);
	}

	public static int GetInt(string a_Key, int a_Default)
	{
		return PlayerPrefs.GetInt(a_Key, a_Default);
	}

	public static void SetInt(string a_Key, int a_Value)
	{
		PlayerPrefs.SetInt(a_Key, a_Value);
	}
}
