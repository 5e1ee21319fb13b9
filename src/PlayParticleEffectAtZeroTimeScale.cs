using UnityEngine;

/// <summary>
///	ParticleSystems used Time.deltaTime to do animations, which means they'll pause running when Time.timeScale is set to 0.0.
/// This class is used when we want ParticleEffects to play when the game is at 0.0 Time.timeScale. This class just copies the 
/// single-instance particle and adds more that play at the proper timing.
/// 
/// TLDR - Runs particle effect animation at 0.0 Time.timeScale.
/// </summary>
public class PlayParticleEffectAtZeroTimeScale : MonoBehaviour
{
	public int m_NumInstances = 10;
	public ParticleSystem m_ParticleSystem;
	public bool m_DoLoop = true;
	private ParticleSystem[] m_AllParticleSystems;
	private float[] m_LastResetTimes;
		
	private scrTimeKeeper m_TimeKeeper;
	private float m_TimeElapsed;
	private float m_ParticleDuration;

	/// <summary>
	/// Cache reference to time keeper.
	/// </summary>
	void Awake ()
	{
		m_TimeKeeper = scrTimeKeeper.Instance;
	}

	/// <summary>
	/// We want to setup the animation timings here. Let this script manage all instances of the same
	/// particles.
	/// </summary>
	void Start()
	{
		m_ParticleDuration = m_ParticleSystem.duration;
		
		m_AllParticleSystems = new ParticleSystem[m_NumInstances];
		
		for(int i = 0 ; i < m_AllParticleSystems.Length ; i++)
		{
			if(i == 0)
			{
				// First instance is the one that I've manually dragged into the inspector. No clones for it.
				m_ParticleSystem.randomSeed = (uint)Random.Range(int.MinValue, int.MaxValue);
				m_AllParticleSystems[i] = m_ParticleSystem;
			}
			else
			{
				// Only duplicate if this is > 0.

				// Create a duplicate, set its parent, scale, and position. Make sure the particle system is hooked up, too.
				GameObject go = Instantiate(m_ParticleSystem.gameObject) as GameObject;
				go.transform.parent = m_ParticleSystem.transform.parent;
				go.transform.localScale = m_ParticleSystem.transform.localScale;
				go.transform.localPosition = m_ParticleSystem.transform.localPosition;

				ParticleSystem ps = go.GetComponent<ParticleSystem>();
				ps.randomSeed = (uint)Random.Range(int.MinValue, int.MaxValue);
				m_AllParticleSystems[i] = ps;
				go.SetActive(false);
			}
		}

		m_LastResetTimes = new float[m_NumInstances];

		for(int i = 0 ; i < m_NumInstances ; i++)
		{
			// We want all particles to be on a staggered timer from eachother so that they don't all play back at once.
			m_LastResetTimes[i] = i * m_ParticleDuration / m_NumInstances;
		}
	}

	void OnEnable()
	{
		m_TimeElapsed = 0.0f;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update ()
	{
		if(Time.timeScale == 0.0f)
		{
			// Time to simulate time passage based on our individual time keeper.
			m_TimeElapsed += m_TimeKeeper.f_realDeltaTime;

			// Loop through all particles.
			for(int i = 0 ; i < m_AllParticleSystems.Length ; i++)
			{
				ParticleSystem currentParticle = m_AllParticleSystems[i];

				// Calculate whether this particle should be shown or not.
				float lastActivationTime = i * m_ParticleDuration / m_NumInstances;

				if(m_TimeElapsed >= lastActivationTime)
				{
					if(!currentParticle.gameObject.activeSelf)
					{
						currentParticle.gameObject.SetActive(true);
					}

					// Handle current time offset for this particle itself.
					float particleTime = m_TimeElapsed - lastActivationTime;

					if(particleTime >= m_ParticleDuration && !m_DoLoop)
					{
						// This particle is done.
						currentParticle.gameObject.SetActive(false);

						// If this is the last particle disable yourself, too.
						if(i == m_AllParticleSystems.Length - 1)
						{
							gameObject.SetActive(false);
							return;
						}
					}
					else
					{
						// Apply time differentially, per particle system.
						particleTime = Mathf.Repeat(particleTime, m_ParticleDuration);

						float midpoint = m_ParticleDuration / 2;

						// We want to properly shuffle particles by randomly resetting every 1/2 period, but
						// by using a midpoint timer for each particle so that they're not all resetting
						// at the same time.
						if(particleTime >= 0 && particleTime < midpoint &&
						   m_LastResetTimes[i] < m_TimeElapsed - midpoint)
						{
							SetRandomSeed(currentParticle);
							m_LastResetTimes[i] = m_TimeElapsed;
						}

						// Finally, simulate this individual particle.
						currentParticle.Simulate(particleTime);
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets the random seed for this particle. Name basically describes what it does.
	/// </summary>
	/// <param name="a_ParticleSystem">A_ particle system.</param>
	private void SetRandomSeed(ParticleSystem a_ParticleSystem)
	{
		a_ParticleSystem.randomSeed = (uint)Random.Range(int.MinValue, int.MaxValue);
	}
}
