/*
 * Applies m_TimeScale to the global Time.timeScale once, at Start.
 */
using UnityEngine;

public class ResetTimeScaleOnStart : MonoBehaviour
{
	public float m_TimeScale = 1.0f;

	private void Start ()
	{
		Time.timeScale = m_TimeScale;
	}
}
