using UnityEngine;

public class TutorialArrow3D : MonoBehaviour {

	public Transform m_RotaterTransform;
	public float m_RotationAmount = 2.0f;
	
	// Update is called once per frame
	void Update () {
		m_RotaterTransform.Rotate(0.0f, m_RotationAmount, 0.0f);
	}
}
