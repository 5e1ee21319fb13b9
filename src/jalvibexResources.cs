/*
 * Loads assets from the Resources folders by path and type; null when nothing is at the path.
 */
using System;
using UnityEngine;

public class jalvibexResources
{
	public static UnityEngine.Object Load(string a_Path, Type a_Type)
	{
		return Resources.Load(a_Path, a_Type);
	}
}
