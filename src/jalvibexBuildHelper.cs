/*
 * Answers questions about the build: which custom defines it was made with (CHEATS_ENABLED, OGL2,
 * OGL3, ...) and whether a scene is part of it. The set below starts from the build's own defines.
 */
using System.Collections.Generic;
using UnityEngine;

public class jalvibexBuildHelper
{
	public static HashSet<string> m_Defines = new HashSet<string>
	{
#if CHEATS_ENABLED
		"CHEATS_ENABLED",
#endif
#if OGL2
		"OGL2",
#endif
#if OGL3
		"OGL3",
#endif
	};

	public static bool HasDefine(string a_Define)
	{
		return m_Defines.Contains(a_Define);
	}

	public static bool HasSceneInBuild(string a_SceneName)
	{
		return Application.CanStreamedLevelBeLoaded(a_SceneName);
	}
}
