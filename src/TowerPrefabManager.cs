/*
 * Scene-wide registry of tower prefabs. Awake stores this instance in a static field, and the
 * static getters forward to it, returning null until an instance has woken.
 */
using UnityEngine;

public class TowerPrefabManager : MonoBehaviour {
	
	public UnitTower[] m_TowerPrefabs;
	private static TowerPrefabManager m_Instance;
	
	// Use this for initialization
	void Awake () {		
		// A later Awake replaces the stored instance, so the last one to wake is the one used.
		m_Instance = this;
	}
	
	private UnitTower[] _GetAllTowerPrefabs() {		
		return m_TowerPrefabs;
	}
	
	public static UnitTower[] GetAllTowerPrefabs() {
		if (m_Instance != null) {
			return m_Instance._GetAllTowerPrefabs();
		}
		return null;			
	}
	
	private UnitTower _GetTowerOfType(SiegecraftTowerType a_TowerType) {
		// Returns the first match in array order, or null if none matches.
		for (int i = 0; i < m_TowerPrefabs.Length; i++) {
			if (m_TowerPrefabs[i].m_SiegecraftTowerType == a_TowerType) {
				return m_TowerPrefabs[i];
			}
		}
		return null;
	}
	
	public static UnitTower GetTowerOfType(SiegecraftTowerType a_TowerType) {
		if (m_Instance != null) {
			return m_Instance._GetTowerOfType(a_TowerType);
		}
		return null;
	}	
	
	public static UnitTower GetWallTowerPrefab() {
		if (m_Instance != null) {
			return m_Instance._GetTowerOfType(SiegecraftTowerType.Wall);
		}
		return null;
	}
}
