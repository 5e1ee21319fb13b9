/*
 * On enable, sets every tower-position marker to the opposite state. It then flips only the marker
 * that matches the build button of the first tower of m_TowerTypeToCheck.
 */
using UnityEngine;

public class TutorialEnableForTowerPosition : MonoBehaviour {

	public GameObject[] m_TowerPositions;
	
	public bool m_EnableGameObject = true;
	public SiegecraftTowerType m_TowerTypeToCheck = SiegecraftTowerType.Ballista;
	
	void OnEnable() {
		for (int i = 0; i < m_TowerPositions.Length; i++) {
			SetTowerPositionActive(i, !m_EnableGameObject);
		}
			
		if (BuildManager.buildManager != null && BuildManager.buildManager.towers != null) {
			int iTowerCount = BuildManager.buildManager.towers.Length;			
			// Only towers that fit within the original build-button count are searched.
			iTowerCount = Mathf.Min(iTowerCount, UInGUI.GetOriginalMaxBuildButtons());
			
			int foundTowerIndex = -1;
			for (int i = 0; i < iTowerCount; i++) {
				if (BuildManager.buildManager.towers[i].m_SiegecraftTowerType == m_TowerTypeToCheck) {
					foundTowerIndex = i;
					break;
				}
			}
			
			if (foundTowerIndex < 0) {
				return;
			}
					
			// When empty build buttons are not shown, the index is shifted by the number of unused
			// slots. For example, 6 slots and 4 towers maps the tower at index 1 to marker 3.
			int extraOffset = 0;
			if (!UInGUI.GetShowEmptyBuildButtons()) {
				extraOffset = UInGUI.GetOriginalMaxBuildButtons() - iTowerCount;
			}
			
			SetTowerPositionActive(foundTowerIndex + extraOffset, m_EnableGameObject);
		}
	}
	
	private void SetTowerPositionActive(int a_Index, bool a_Active) {
		if (a_Index >= 0 && a_Index < m_TowerPositions.Length &&
			m_TowerPositions[a_Index] != null) {
			m_TowerPositions[a_Index].SetActive(a_Active);
		}
	}
	
}
