using System.Collections.Generic;
using UnityEngine;

public class BuildManager : MonoBehaviour
{
	public static BuildManager buildManager;

	public UnitTower[] towers = new UnitTower[0];
	public UnitTower wallTower;
	public List<UnitTower> AsyncUnitTowersBuilt = new List<UnitTower>();
	public Platform[] platforms = new Platform[0];
	public float m_NodeHeightOffset = 0.0f;
	public GameObject m_Indicator;

	void Awake()
	{
		buildManager = this;
		UnitTower[] chosen = GameLevelAsyncManager.m_AsyncGameData != null ? AsyncTowerSelectScreenManager.Towers : TowerSelectScreenManager.Towers;
		if (chosen != null && chosen.Length > 0)
		{
			towers = chosen;
		}
		UnitTower wall = TowerPrefabManager.GetWallTowerPrefab();
		if (wall != null)
		{
			wallTower = wall;
		}
		foreach (Platform p in platforms)
		{
			p.GenerateNode(m_NodeHeightOffset);
		}
		UnitTower.onDestroyE += OnTowerDestroyed;
	}

	void OnDestroy()
	{
		UnitTower.onDestroyE -= OnTowerDestroyed;
		if (buildManager == this)
			buildManager = null;
	}

	void OnTowerDestroyed(UnitTower a_Tower)
	{
		AsyncUnitTowersBuilt.Remove(a_Tower);
	}

	public static void ClearIndicator()
	{
		if (buildManager != null && buildManager.m_Indicator != null)
			buildManager.m_Indicator.SetActive(false);
	}

	public static void ShowIndicator(Node a_Node)
	{
		if (buildManager != null && buildManager.m_Indicator != null)
		{
			buildManager.m_Indicator.transform.position = a_Node.pos;
			buildManager.m_Indicator.SetActive(true);
		}
	}

	public static UnitTower[] GetTowerList()
	{
		return buildManager != null ? buildManager.towers : null;
	}

	// The free node under a world position, on any platform.
	public static bool GetNodeAtPosition(Vector3 a_Position, out Platform a_Platform, out Node a_Node)
	{
		a_Platform = null;
		a_Node = null;
		if (buildManager == null)
			return false;
		foreach (Platform p in buildManager.platforms)
		{
			Node n = p.GetNodeNearest(a_Position);
			if (n != null)
			{
				a_Platform = p;
				a_Node = n;
				return true;
			}
		}
		return false;
	}

	public static UnitTower BuildTower(UnitTower a_Prefab, Platform a_Platform, Node a_Node)
	{
		if (buildManager == null || a_Prefab == null || a_Node == null || a_Node.occupied || !GameControl.HasSufficientResource(a_Prefab.GetCost()))
			return null;
		GameControl.SpendResource(a_Prefab.GetCost());
		UnitTower tower = buildManager.PlaceTower(a_Prefab, a_Platform, a_Node, 1, false);
		ClearIndicator();
		return tower;
	}

	public static bool UpgradeTower(UnitTower a_Tower)
	{
		if (!a_Tower.IsUpgradable() || !GameControl.HasSufficientResource(a_Tower.GetUpgradeCost()))
			return false;
		GameControl.SpendResource(a_Tower.GetUpgradeCost());
		a_Tower.Upgrade();
		return true;
	}

	UnitTower PlaceTower(UnitTower a_Prefab, Platform a_Platform, Node a_Node, int a_Level, bool a_Instant)
	{
		GameObject go = Instantiate(a_Prefab.gameObject, a_Node.pos, Quaternion.identity) as GameObject;
		go.SetActive(true);
		UnitTower tower = go.GetComponent<UnitTower>();
		tower.InitTower(a_Platform, a_Node, a_Level, a_Instant);
		AsyncUnitTowersBuilt.Add(tower);
		return tower;
	}

	// One int per node of every platform in order: -1 when empty, else tower type * 3 + (level - 1).
	public static int[] PopulateIntTowerDataArrayFromCurrentLayout()
	{
		List<int> data = new List<int>();
		if (buildManager == null)
			return data.ToArray();
		foreach (Platform p in buildManager.platforms)
		{
			for (int i = 0; i < p.GetNodeCount(); i++)
			{
				int value = -1;
				foreach (UnitTower t in UnitTower.s_Built)
				{
					if (t != null && t.occupiedNode == p.GetNodeFromIndex(i))
						value = (int)t.m_SiegecraftTowerType * 3 + t.GetLevel() - 1;
				}
				data.Add(value);
			}
		}
		return data.ToArray();
	}

	// The zone's towers for an async game, in the same per-node format.
	public static void PopulateAsyncTowerDataFromCurrentLayout(AsyncZoneData a_ZoneData)
	{
		if (a_ZoneData != null)
			a_ZoneData.m_ZoneTowerData = PopulateIntTowerDataArrayFromCurrentLayout();
	}

	// Rebuilds a layout written by PopulateIntTowerDataArrayFromCurrentLayout, at once and without cost.
	// The towers are flagged so the stat tracker does not count them as newly built.
	public static void RestoreTowerLayout(int[] a_Data)
	{
		if (buildManager == null || a_Data == null)
			return;
		int index = 0;
		foreach (Platform p in buildManager.platforms)
		{
			for (int i = 0; i < p.GetNodeCount() && index < a_Data.Length; i++, index++)
			{
				if (a_Data[index] < 0)
					continue;
				UnitTower prefab = buildManager.GetPrefabOfType((SiegecraftTowerType)(a_Data[index] / 3));
				if (prefab != null)
				{
					prefab.m_TowerIsAsync = true;
					buildManager.PlaceTower(prefab, p, p.GetNodeFromIndex(i), a_Data[index] % 3 + 1, true);
					prefab.m_TowerIsAsync = false;
				}
			}
		}
	}

	UnitTower GetPrefabOfType(SiegecraftTowerType a_Type)
	{
		foreach (UnitTower t in towers)
		{
			if (t != null && t.m_SiegecraftTowerType == a_Type)
				return t;
		}
		if (wallTower != null && wallTower.m_SiegecraftTowerType == a_Type)
			return wallTower;
		return TowerPrefabManager.GetTowerOfType(a_Type);
	}
}
