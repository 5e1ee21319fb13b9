/*
 * Bobs the arrow sprite up and down between -m_PointDistance and +m_PointDistance on its local Y
 * axis, one full round trip per m_PointDuration of real time taken from scrTimeKeeper.
 */
using UnityEngine;

public class ArrowPointer : MonoBehaviour {
	
	public float m_PointDistance = 2.0f;
	public float m_PointDuration = 2.0f;
	public UISprite m_ArrowSprite;
	public FollowTransformWithProjectionOffset m_FollowTransform;
	
	private float m_PointTimer;
	
	void OnEnable() {
		// A quarter phase gives part 0.5, so the arrow starts at the midpoint and moves upward.
		m_PointTimer = m_PointDuration / 4.0f;
	}
	
	// Update is called once per frame
	void Update () {
	
		m_PointTimer += scrTimeKeeper.Instance.f_realDeltaTime;
		// The positive-duration check keeps a zero duration from looping forever.
		while (m_PointDuration > 0.0f && m_PointTimer >= m_PointDuration) {
			m_PointTimer -= m_PointDuration;
		}
			
		float wholeAmount = m_PointTimer / m_PointDuration;
		float part = wholeAmount;
		if (wholeAmount >= 0.5f) {
			part = 1.0f - wholeAmount;
		}			
		part = part * 2.0f;
		float fYPos = Mathf.Lerp(-m_PointDistance, m_PointDistance, part);
		
		Vector3 localPos = m_ArrowSprite.transform.localPosition;
		localPos.y = fYPos;
		m_ArrowSprite.transform.localPosition = localPos;
	}
}
