using UnityEngine;
using System.Collections.Generic;

// Answers which scripting defines and scenes this build has.
public static class jalvibexBuildHelper
{
	/// <summary>
	/// The defines of this build (a player build for iOS); a test may add others, such as CHEATS_ENABLED.
	/// </summary>
	public static HashSet<string> m_Defines = new HashSet<string>() { "UNITY_IOS", "UNITY_IPHONE" };

	public static bool HasDefine(string a_Define)
	{
		return m_Defines.Contains(a_Define);
	}

	public static bool HasSceneInBuild(string a_SceneName)
	{
		return Application.CanStreamedLevelBeLoaded(a_SceneName);
	}
}
