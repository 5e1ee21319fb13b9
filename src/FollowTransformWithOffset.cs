/*
 * Keeps this object at a fixed world-space offset from a target. The offset is captured once in
 * Awake and reapplied in LateUpdate, after the target has moved for the frame.
 */
using UnityEngine;

public class FollowTransformWithOffset : MonoBehaviour
{
	public Transform m_TargetTransform;
	
	Transform m_ThisTransform;
	
	Vector3 m_InitialOffset;
	
	void Awake()
	{
		m_ThisTransform = transform;
		
		if(m_TargetTransform != null)
		{
			m_InitialOffset = m_ThisTransform.position - m_TargetTransform.position;
		}
		else
		{
			m_InitialOffset = Vector3.zero;
		}
	}
	
	void LateUpdate()
	{
		if(m_TargetTransform != null)
		{
			m_ThisTransform.position = m_TargetTransform.position + m_InitialOffset;
		}
	}
}
