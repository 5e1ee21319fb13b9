/*
 * Hides m_Target on Awake; the private EnableGameObject, which SendMessage can reach by name,
 * shows it again.
 */
using UnityEngine;

public class TutorialDisableGameObject : MonoBehaviour {

	public GameObject m_Target;
	
	private void Awake() {
		m_Target.SetActive(false);
	}
	
	private void EnableGameObject() {
		m_Target.SetActive(true);
	}
}
