/*
 * The game's logging front: every line goes to Unity's Debug log with its group as a prefix. The
 * level says how important a line is; all levels are written.
 */
using UnityEngine;

public class jalvibexDebug
{
	public const string DEFAULT_GROUP = "UNGROUPED";

	public static void Log(string a_Message, int a_Level = 0, string a_Group = DEFAULT_GROUP)
	{
		Debug.Log(Format(a_Message, a_Group));
	}

	public static void LogWarning(string a_Message, int a_Level = 0, string a_Group = DEFAULT_GROUP)
	{
		Debug.LogWarning(Format(a_Message, a_Group));
	}

	public static void LogError(string a_Message, int a_Level = 0, string a_Group = DEFAULT_GROUP)
	{
		Debug.LogError(Format(a_Message, a_Group));
	}

	static string Format(string a_Message, string a_Group)
	{
		return "[" + a_Group + "] " + a_Message;
	}
}
