/*
 * Removes a lightning effect after its lifetime: Initialise must run first, then Update counts
 * scaled time and destroys the parent together with the pieces parented under it.
 */
using UnityEngine;

public class TeslaLightning : MonoBehaviour
{
	GameObject[] m_LightningPieces;
	
	float m_LifeTime = 0.5f;
	float m_TimeElapsed = 0.0f;
	scrTimeKeeper m_TimeKeeper;
	
	bool m_Initialised = false;

	void Awake()
	{
		m_TimeKeeper = scrTimeKeeper.Instance;
	}

	public void Initialise(GameObject[] lightningPieces, float lifeTime, Vector3 fromPosition, Vector3 toPosition)
	{
		m_LightningPieces = lightningPieces;
		m_LifeTime = lifeTime;
		transform.LookAt(toPosition, Vector3.up);
		// After facing the target, a half turn (PI radians) about up leaves forward pointing away
		// from toPosition.
		transform.RotateAroundLocal(Vector3.up, Mathf.PI);
		
		m_Initialised = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_Initialised)
		{
			m_TimeElapsed += m_TimeKeeper.f_deltaTime;
			if (m_TimeElapsed > m_LifeTime)
			{
				Destroy(this.gameObject);
			}
		}
	}
}
