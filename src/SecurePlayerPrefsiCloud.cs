using UnityEngine;

// The game's preference store for progress values that the device would also sync to iCloud; the sync is not part of this build.
public static class SecurePlayerPrefsiCloud
{
	public static string GetString(string a_Key, string a_Default, bool a_Log)
	{
		return SecurePlayerPrefs.GetString(a_Key, a_Default, a_Log);
	}

	public static void SetString(string a_Key, string a_Value)
	{
		PlayerPrefs.SetString(a_Key, a_Value);
	}

	public static int GetInt(string a_Key, int a_Default, bool a_Log)
	{
		int value = PlayerPrefs.GetInt(a_Key, a_Default);
		if(a_Log)
		{
			Debug.Log("SecurePlayerPrefsiCloud [" + a_Key + "] = [" + value + "]");
		}
		return value;
	}

	public static void SetInt(string a_Key, int a_Value)
	{
		PlayerPrefs.SetInt(a_Key, a_Value);
	}

	public static float GetFloat(string a_Key, float a_Default, bool a_Log)
	{
		float value = PlayerPrefs.GetFloat(a_Key, a_Default);
		if(a_Log)
		{
			Debug.Log("SecurePlayerPrefsiCloud [" + a_Key + "] = [" + value + "]");
		}
		return value;
	}

	public static void SetFloat(string a_Key, float a_Value)
	{
		PlayerPrefs.SetFloat(a_Key, a_Value);
	}

	public static void DeleteKey(string a_Key)
	{
		PlayerPrefs.DeleteKey(a_Key);
	}
}
