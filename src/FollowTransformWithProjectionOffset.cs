/*
 * Pins this object to a target's on-screen position. The target is projected into viewport space
 * through one camera, shifted by a stored offset, and projected back to world space through the
 * other. SetTargetTransform runs in Awake and captures or overrides that offset.
 */
using UnityEngine;

public class FollowTransformWithProjectionOffset : MonoBehaviour
{
	public Transform m_TargetTransform;
	
	public Camera m_ViewCamera;
	public Camera m_TargetViewCamera;
	
	// Working values - you probably won't want to override these values directly,
	// instead you may want to modify them before calling SetTarget transform to see the
	// Change they make immediately.
	public float m_OffsetXOverride;
	public float m_OffsetYOverride;
	public float m_OffsetZOverride;
	public bool m_IgnoreZValue;
	
	Transform m_ThisTransform;
	
	Vector3 m_InitialOffset;
	
	float m_InitialZValue = 0;
	
	bool m_Initialised = false;
	
	bool UseOffsetOverride
	{
		// True when any override axis is nonzero, so an all-zero override means the offset is
		// measured from the current layout.
		get { return m_OffsetXOverride != 0 || m_OffsetYOverride != 0 || m_OffsetZOverride != 0; }
	}
	
	void Awake()
	{
		SetTargetTransform();
	}
	
	void Init()
	{
		if(!m_Initialised)
		{
			m_Initialised = true;
			
			m_ThisTransform = transform;
			
			m_InitialZValue = m_ThisTransform.position.z;
			
			if(m_TargetViewCamera == null)
			{
				// With no separate target camera, both projections use m_ViewCamera.
				m_TargetViewCamera = m_ViewCamera;
			}
		}
	}

	void LateUpdate()
	{
		RepositionObject();
	}
	
	void RepositionObject()
	{
		if(m_TargetTransform != null)
		{
			Vector3 position = m_ViewCamera.ViewportToWorldPoint(m_TargetViewCamera.WorldToViewportPoint(m_TargetTransform.position) + m_InitialOffset);
			
			if(m_IgnoreZValue)
			{
				position.z = m_InitialZValue;
			}
			
			m_ThisTransform.position = position;
		}
	}
	
	public void SetTargetTransform()
	{
		Init();
		
		if(m_TargetTransform != null)
		{
			if(!UseOffsetOverride)
			{
				// Example: this object at viewport (0.6, 0.5, 10) and the target at (0.5, 0.5, 10)
				// give an offset of (0.1, 0, 0), which keeps it a tenth of the screen to the
				// right.
				m_InitialOffset = m_ViewCamera.WorldToViewportPoint(m_ThisTransform.position) - m_TargetViewCamera.WorldToViewportPoint(m_TargetTransform.position);
			}
			else
			{
				m_InitialOffset = new Vector3(m_OffsetXOverride, m_OffsetYOverride, m_OffsetZOverride);
			}
		}
		
		RepositionObject();
	}
}
