// Replacement for the tower-defence toolkit's ObjectPoolManager: one Pool per prefab, spawn and unspawn by ObjectID.
using UnityEngine;
using System.Collections.Generic;

public static class ObjectPoolManager
{
	private static List<Pool> s_Pools = new List<Pool>();

	public static void Init()
	{
		s_Pools.Clear();
	}

	public static void New(GameObject prefab, int num)
	{
		Pool pool = GetPool(prefab);
		if (pool == null)
			s_Pools.Add(new Pool(prefab, num, s_Pools.Count));
		else
			pool.MatchPopulation(num);
	}

	public static GameObject Spawn(GameObject prefab, Vector3 pos, Quaternion rot)
	{
		Pool pool = GetPool(prefab);
		if (pool == null)
		{
			pool = new Pool(prefab, 0, s_Pools.Count);
			s_Pools.Add(pool);
		}
		return pool.Spawn(prefab, pos, rot);
	}

	public static void Unspawn(GameObject obj)
	{
		if (obj == null)
			return;
		ObjectID id = obj.GetComponent<ObjectID>();
		if (id != null && id.ID >= 0 && id.ID < s_Pools.Count)
			s_Pools[id.ID].Unspawn(obj);
		else
			obj.SetActive(false);
	}

	public static void SetMaterial(GameObject obj)
	{
	}

	private static Pool GetPool(GameObject prefab)
	{
		foreach (Pool p in s_Pools)
		{
			if (p.GetPrefab() == prefab)
				return p;
		}
		return null;
	}
}
