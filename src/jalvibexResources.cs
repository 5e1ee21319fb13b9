using UnityEngine;
using System;

// The game's resource loader; this build has no asset bundles, so it reads Resources only.
public static class jalvibexResources
{
	public static UnityEngine.Object Load(string a_Path, Type a_Type)
	{
		return Resources.Load(a_Path, a_Type);
	}
}
