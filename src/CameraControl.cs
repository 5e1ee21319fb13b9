using UnityEngine;

public class CameraControl : MonoBehaviour
{
	public enum CameraResetPosition
	{
		Isometric,
		TopDown,
		PlayerSet,
	}

	public static CameraResetPosition m_CameraResetPosition = CameraResetPosition.Isometric;

	private static CameraControl m_Instance;

	public Camera m_Camera;
	public Transform m_IsometricPreset;
	public Transform m_TopDownPreset;

	// Distance panned, zoomed and rotated since the level started, whatever moved the camera.
	public float PanTotalMovement;
	public float ZoomTotalMovement;
	public float RotateTotalMovement;

	private Vector3 m_PlayerSetPosition;
	private Quaternion m_PlayerSetRotation;
	private Vector3 m_LastPosition;
	private Quaternion m_LastRotation;

	void Awake()
	{
		m_Instance = this;
		if (m_Camera == null)
			m_Camera = Camera.main;
		m_PlayerSetPosition = m_LastPosition = m_Camera.transform.position;
		m_PlayerSetRotation = m_LastRotation = m_Camera.transform.rotation;
	}

	void OnDestroy()
	{
		if (m_Instance == this)
			m_Instance = null;
	}

	void LateUpdate()
	{
		Transform t = m_Camera.transform;
		Vector3 delta = t.position - m_LastPosition;
		float zoom = Vector3.Dot(delta, t.forward);
		ZoomTotalMovement += Mathf.Abs(zoom);
		PanTotalMovement += (delta - t.forward * zoom).magnitude;
		RotateTotalMovement += Quaternion.Angle(m_LastRotation, t.rotation);
		m_LastPosition = t.position;
		m_LastRotation = t.rotation;
		if (m_CameraResetPosition != CameraResetPosition.PlayerSet)
		{
			m_PlayerSetPosition = t.position;
			m_PlayerSetRotation = t.rotation;
		}
	}

	// Puts the camera at the chosen preset; PlayerSet returns it to where it stood when that preset was chosen.
	public static void ResetCamera(Camera a_Camera = null)
	{
		if (m_Instance == null)
			return;
		Camera cam = a_Camera != null ? a_Camera : m_Instance.m_Camera;
		Transform preset = m_CameraResetPosition == CameraResetPosition.TopDown ? m_Instance.m_TopDownPreset : m_Instance.m_IsometricPreset;
		if (m_CameraResetPosition == CameraResetPosition.PlayerSet || preset == null)
		{
			cam.transform.position = m_Instance.m_PlayerSetPosition;
			cam.transform.rotation = m_Instance.m_PlayerSetRotation;
		}
		else
		{
			cam.transform.position = preset.position;
			cam.transform.rotation = preset.rotation;
		}
		if (cam == m_Instance.m_Camera)
		{
			m_Instance.m_LastPosition = cam.transform.position;
			m_Instance.m_LastRotation = cam.transform.rotation;
		}
	}
}
