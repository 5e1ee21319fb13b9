/*
 * On enable, shows the target only on the configured round and, if required, only on the local
 * player's turn; otherwise it hides the target.
 */
using UnityEngine;

public class TutorialDisableGameObjectUntilNewRound : MonoBehaviour {
	
	public GameLevelAsyncManager m_AsyncManager;
	
	public GameObject m_TargetGameObject;	
	public bool m_MustBePlayersTurn = true;
	public int m_TargetRoundNumber = 1;
	
	void OnEnable() {
		CheckToEnableGameObject();
	}
	
	private void CheckToEnableGameObject() {
		
		// Missing async game data fails the check, so the target is hidden.
		if ((!m_MustBePlayersTurn || m_AsyncManager.IsCurrentPlayersTurn()) && 
			GameLevelAsyncManager.m_AsyncGameData != null &&
			GameLevelAsyncManager.m_AsyncGameData.GameRound == m_TargetRoundNumber) {
			
			if (m_TargetGameObject != null) {
				m_TargetGameObject.SetActive(true);
			}	
		} else if (m_TargetGameObject != null) {
			m_TargetGameObject.SetActive(false);
		}
	}
}
