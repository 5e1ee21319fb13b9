/*
 * On enable, turns tower selection in UInGUI on or off according to m_EnableTowerSelection.
 */
using UnityEngine;

public class TutorialEnableDisableTowerSelection : MonoBehaviour {

	public bool m_EnableTowerSelection = true;
	
	void OnEnable() {	
		UInGUI.SetCanSelectTower(m_EnableTowerSelection);
	}
}
