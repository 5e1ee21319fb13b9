using UnityEngine;

// The game's logging helper: forwards to Debug with the group as a prefix.
public static class jalvibexDebug
{
	public static void Log(string a_Message, int a_Level = 0, string a_Group = "UNGROUPED")
	{
		Debug.Log("[" + a_Group + "] " + a_Message);
	}

	public static void LogWarning(string a_Message, int a_Level = 0, string a_Group = "UNGROUPED")
	{
		Debug.LogWarning("[" + a_Group + "] " + a_Message);
	}

	public static void LogError(string a_Message, int a_Level = 0, string a_Group = "UNGROUPED")
	{
		Debug.LogError("[" + a_Group + "] " + a_Message);
	}
}
