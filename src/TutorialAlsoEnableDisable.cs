using UnityEngine;

/// <summary>
/// Mirrors this object's enabled state onto a list of other GameObjects. The state can be inverted
/// by m_ReverseEnableDisable, and on enable it can be delayed by a real-time countdown that runs in
/// Update.
/// </summary>
public class TutorialAlsoEnableDisable : MonoBehaviour {
		
	public bool m_DoEnable = true;
	public bool m_DoDisable = true;
	
	public GameObject[] m_OtherGameObjectsToEnableDisable;
	
	public float m_EnableDelay;
	
	private float m_EnableWaited;
	private bool m_NeedsToEnable;
	
	public bool m_ReverseEnableDisable;
	
	void OnEnable() {
		
		if (m_DoEnable) {
			if (m_EnableDelay <= 0.0f) {
				SetAllGameObjectsActive(!m_ReverseEnableDisable);
			} else {
				// The delay count restarts on each enable.
				m_EnableWaited = 0.0f;
				m_NeedsToEnable = true;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (m_NeedsToEnable) {
			m_EnableWaited += scrTimeKeeper.Instance.f_realDeltaTime;
			if (m_EnableWaited >= m_EnableDelay) {
				m_NeedsToEnable = false;
				SetAllGameObjectsActive(!m_ReverseEnableDisable);
			}
		}
	}
	
	void OnDisable() {
		
		if (m_DoDisable) {
			// Runs at once, with no delay. A pending delayed enable is not cancelled here, but
			// Update stops while this component is disabled.
			SetAllGameObjectsActive(m_ReverseEnableDisable);
		}
	}
	
	private void SetAllGameObjectsActive(bool a_Active) {
		foreach (GameObject go in m_OtherGameObjectsToEnableDisable) {
			if (go != null) {
				go.SetActive(a_Active);
			}
		}
	}
}
