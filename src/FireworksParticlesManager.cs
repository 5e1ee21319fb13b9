/*
 * Plays a staggered burst of up to m_SpawnCount copies of one particle system, started one every
 * m_SpawnInterval seconds of real time at random points in a box around this object. StartSpawning
 * destroys the previous copies and resets the clock. Update then spawns on schedule and moves each
 * copy by hand with Simulate to its own elapsed time, destroying it once that time passes its
 * duration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FireworksParticlesManager : MonoBehaviour {

	public Vector3 m_ParticleEmmisionArea;

	public float m_SpawnInterval = 0.5f;
	public int m_SpawnCount = 16;
	public ParticleSystem m_ParticleToClone;

	private bool m_DoSpawning;
	private float m_Timer;

	private List<ParticleSystem> m_Particles = new List<ParticleSystem>();
	private float m_LastSpawnTime;

	public void StartSpawning() {
		for(int i=0; i<m_Particles.Count; i++) {
			if(m_Particles[i] != null) {
				Destroy(m_Particles[i].gameObject);
			}
		}
		m_Particles.Clear();

		m_Timer = 0;
		// Starting one interval in the past makes the first Update spawn at once: lastSpawn =
		// -interval <= timer - interval whenever timer >= 0.
		m_LastSpawnTime = -m_SpawnInterval;
		m_DoSpawning = true;
	}

	void Update() {
		if(m_DoSpawning) {
			m_Timer += scrTimeKeeper.Instance.f_realDeltaTime;
			
			// Finished copies stay in the list as nulls, so Count keeps counting them and one
			// StartSpawning never spawns more than m_SpawnCount copies.
			if(m_Particles.Count < m_SpawnCount && m_LastSpawnTime <= m_Timer-m_SpawnInterval) {
				SpawnNewParticleSystem();
				m_LastSpawnTime += m_SpawnInterval;         
			}

			for(int i=0; i<m_Particles.Count; i++) {
				if(m_Particles[i] != null) {
					// Copy i was spawned i intervals after the start, so it runs at the timer
					// minus that offset: with an interval of 0.5 and a timer of 1.2, copy 0 runs
					// at 1.2s and copy 2 at 0.2s.
					float t = m_Timer + (i * -m_SpawnInterval);
					if(t > m_Particles[i].duration) {
						Destroy(m_Particles[i].gameObject);
						// Nulling instead of removing keeps each list index equal to the spawn
						// order that the time offset above depends on.
						m_Particles[i] = null;
					}
					else {
						m_Particles[i].Simulate(t);
					}
				}
			}
		}
	}

	private ParticleSystem SpawnNewParticleSystem() {
		GameObject go = Instantiate(m_ParticleToClone.gameObject) as GameObject;
		go.transform.parent = transform;

		// Each axis gets a value in -0.5..0.5, scaled by the area, so the area is the full size of
		// the box: an x extent of 4 gives -2..2 around the parent.
		Vector3 halfOffset = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f));
		Vector3 radiusOffset = new Vector3(m_ParticleEmmisionArea.x * halfOffset.x, m_ParticleEmmisionArea.y * halfOffset.y, m_ParticleEmmisionArea.z * halfOffset.z);

		go.transform.localPosition = radiusOffset;
		go.SetActive(true);

		ParticleSystem particle = go.GetComponent<ParticleSystem>();
		particle.randomSeed = (uint)UnityEngine.Random.Range(Int32.MinValue, Int32.MaxValue);

		m_Particles.Add(particle);

		return particle;
	}
}
