/*
 * Keeps a 3D GUI element oriented like a camera and scales it with its depth from that camera.
 * This also runs in edit mode unless m_UpdateLookInEditor is off.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUILookAtScaleHelper3D : MonoBehaviour 
{	
	public Camera m_TargetCamera;
	public bool m_UpdateLookInEditor = true;
	
	Transform m_TransformToLookAt;
	
	Vector3 m_InitialLocalScale;
	
	float m_InitialDistance;

	void Awake()
	{
		m_TransformToLookAt = m_TargetCamera.transform;

		m_InitialLocalScale = transform.localScale;

		m_InitialDistance = GetDistanceToTarget();
	}
	
	void Update()
	{
		if( !Application.isPlaying && !m_UpdateLookInEditor )
		{
			return;
		}
		
		// Calculate alteration.
		float distance = GetDistanceToTarget();
		
		// Depth is the z value from WorldToScreenPoint. An element at depth 10 in Awake that moves
		// to 20 gets twice its starting scale, so a perspective view shows it at a constant size.
		float scaleChange = distance / m_InitialDistance;
		
		// Apply scale.
		Vector3 newScale = new Vector3( m_InitialLocalScale.x * scaleChange,
		                               m_InitialLocalScale.y * scaleChange,
		                               m_InitialLocalScale.z * scaleChange);

		transform.localScale = newScale;
		
		LookAt( m_TransformToLookAt );
	}
	
	void LookAt( Transform a_Target )
	{
		// Copies the camera's orientation rather than pointing at the camera's position.
		transform.LookAt( transform.position + a_Target.rotation * Vector3.forward, a_Target.rotation * Vector3.up );
	}
	
	float GetDistanceToTarget()
	{
		return m_TargetCamera.WorldToScreenPoint( transform.position ).z;
	}
}
