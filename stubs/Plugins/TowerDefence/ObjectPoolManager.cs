// Replacement for the tower-defence toolkit's ObjectPoolManager: keeps inactive clones per prefab, spawns and unspawns them.
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPoolManager
{
	private static Dictionary<GameObject, List<GameObject>> s_Free = new Dictionary<GameObject, List<GameObject>>();
	private static Dictionary<GameObject, GameObject> s_PrefabOf = new Dictionary<GameObject, GameObject>();

	public static void Init()
	{
		s_Free.Clear();
		s_PrefabOf.Clear();
	}

	public static void New(GameObject prefab, int num)
	{
	}

	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		List<GameObject> free;
		if (!s_Free.TryGetValue(prefab, out free))
			s_Free[prefab] = free = new List<GameObject>();
		free.RemoveAll(o => o == null);
		GameObject clone;
		if (free.Count > 0)
		{
			clone = free[0];
			free.RemoveAt(0);
			clone.transform.position = pos;
			clone.transform.rotation = rot;
			clone.SetActive(true);
		}
		else
		{
			clone = (GameObject)Object.Instantiate(prefab, pos, rot);
			s_PrefabOf[clone] = prefab;
		}
		return clone;
	}

	public static void Unspawn(GameObject obj)
	{
		if (obj == null)
			return;
		obj.SetActive(false);
		GameObject prefab;
		if (s_PrefabOf.TryGetValue(obj, out prefab))
			s_Free[prefab].Add(obj);
	}

	public static void SetMaterial(GameObject obj)
	{
	}
}
