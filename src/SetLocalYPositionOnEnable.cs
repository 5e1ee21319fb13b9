/*
 * Each time this is enabled, sets m_Target's local Y to m_YPosition and keeps its local X and Z.
 */
using UnityEngine;

public class SetLocalYPositionOnEnable : MonoBehaviour {
	
	public Transform m_Target;
	public float m_YPosition = 25.0f;
	
	void OnEnable() {
		Vector3 localPosition = m_Target.localPosition;
		localPosition.y = m_YPosition;
		m_Target.localPosition = localPosition;
	}
}
