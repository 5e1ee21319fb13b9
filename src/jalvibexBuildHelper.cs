/*
 * Answers questions about the build: which custom defines it was made with (CHEATS_ENABLED, OGL2,
 * OGL3, ...) and whether a scene is part of it. A player build has no custom defines unless the
 * set below is given some.
 */
using System.Collections.Generic;
using UnityEngine;

public class jalvibexBuildHelper
{
	public static HashSet<string> m_Defines = new HashSet<string>();

	public static bool HasDefine(string a_Define)
	{
		return m_Defines.Contains(a_Define);
	}

	public static bool HasSceneInBuild(string a_SceneName)
	{
		return Application.CanStreamedLevelBeLoaded(a_SceneName);
	}
}
