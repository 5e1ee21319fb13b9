using UnityEngine;

public class LevelSelectCameraControl : MonoBehaviour
{
	public static bool m_DisableScroll;

	private static bool m_HasScrolledTooFar;

	// True once the current press has dragged the map further than a tap may move.
	public static bool HasScrolledTooFar
	{
		get { return m_HasScrolledTooFar; }
	}

	public float m_ScrollSpeed = 0.02f;
	public float m_MinX = -50.0f;
	public float m_MaxX = 50.0f;
	public float m_TapThreshold = 20.0f;

	private bool m_Dragging;
	private Vector3 m_LastMousePosition;
	private float m_DragDistance;

	void OnEnable()
	{
		m_HasScrolledTooFar = false;
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0) || (!m_Dragging && Input.GetMouseButton(0)))
		{
			m_Dragging = true;
			m_LastMousePosition = Input.mousePosition;
			m_DragDistance = 0.0f;
			m_HasScrolledTooFar = false;
		}
		else if (m_Dragging && Input.GetMouseButton(0))
		{
			Vector3 delta = Input.mousePosition - m_LastMousePosition;
			m_LastMousePosition = Input.mousePosition;
			m_DragDistance += delta.magnitude;
			if (m_DragDistance > m_TapThreshold)
				m_HasScrolledTooFar = true;
			if (!m_DisableScroll)
			{
				Vector3 pos = transform.position;
				pos.x = Mathf.Clamp(pos.x - delta.x * m_ScrollSpeed, m_MinX, m_MaxX);
				transform.position = pos;
			}
		}
		else
		{
			m_Dragging = false;
		}
	}
}
