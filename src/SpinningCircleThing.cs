/*
 * A single spinner effect that static callers move to a world position and show, or hide by
 * parking it far off-screen. Show hands the move to a coroutine on PersistentScript, which
 * deactivates this object for one frame and then reactivates it at the new position unless it has
 * been destroyed meanwhile. While active, Update emits looping particles at a fixed interval. When
 * time scale is zero, Update also advances the animation and ages and fades the particles by hand
 * using real delta time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinningCircleThing : MonoBehaviour
{
	public string m_AnimationString = "spinAround";
	/// <summary>
	/// Set by the latest Awake; the static Show calls do nothing while it is null.
	/// </summary>
	static SpinningCircleThing m_Instance = null;
	public Animation m_Animation = null;
	AnimationState m_State = null;
	public ParticleSystem m_BurstParticleSystem = null;
	public ParticleSystem m_ParticleSystem = null;
	public float m_EmitFrequency = 0.1f;
	/// <summary>
	/// Time accumulated since the last emit, not a timestamp.
	/// </summary>
	float m_LastEmit = 0.0f;
	/// <summary>
	/// Checked after the coroutine's one-frame wait so a destroyed object is not moved or
	/// reactivated.
	/// </summary>
	bool m_Destroyed = false;

	void Awake()
	{
		m_Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		Hide();
	}

	void OnDestroy()
	{
		m_Destroyed = true;
	}

	public static void Hide()
	{
		// Hiding is a burst-free Show at a point assumed to be out of view.
		Show(new Vector3(999, 999, 999), false);
	}
	
	public static void Show( Transform a_Target, float a_ZOffset = -10f, bool a_DoBurst = true )
	{
		Vector3 position = a_Target.position;
		position.z += a_ZOffset;
		SpinningCircleThing.Show(position, a_DoBurst);
	}
	
	public static void Show( Vector3 a_Position, bool a_DoBurst = true )
	{
		if (m_Instance != null)
		{
			m_Instance._Show(a_Position, a_DoBurst);
		}
	}
	
	void _Show( Vector3 a_Position, bool a_DoBurst )
	{
		// Run on another object's MonoBehaviour because the coroutine deactivates this object, and
		// coroutines started on an inactive object's scripts stop.
		PersistentScript.m_Instance.StartCoroutine(_ShowCoroutine(a_Position));

		if (a_DoBurst && m_BurstParticleSystem != null)
		{
			// Clears any leftover burst so exactly one fresh burst particle plays.
			m_BurstParticleSystem.SetParticles(new ParticleSystem.Particle[0], 0);
			m_BurstParticleSystem.Emit(1);
		}
	}

	IEnumerator _ShowCoroutine( Vector3 a_Position )
	{
		gameObject.SetActive(false); //hide it in the editor so it doesnt look weird
		yield return null;

		if (!m_Destroyed)
		{
			transform.position = a_Position;
			gameObject.SetActive(true);
		}
	}

	void OnEnable()
	{
		// Re-fetched on every activation; the state is null if the animation has no clip with this
		// name.
		m_State = m_Animation[m_AnimationString];
	}

	// Update is called once per frame
	void Update()
	{
		float deltaTime;

		// At zero time scale the animation and particle systems do not advance on their own, so
		// both are stepped with real time.
		if (Time.timeScale == 0)
		{
			deltaTime = scrTimeKeeper.Instance.f_realDeltaTime;

			if (m_State != null )
			{
				m_State.time += deltaTime;
			}
		}
		else
		{
			deltaTime = scrTimeKeeper.Instance.f_deltaTime;
		}

		m_LastEmit += deltaTime;

		// Example: frequency 0.1 and accumulated 0.25 emits two particles and leaves 0.05 for the
		// next frame.
		while (m_LastEmit >= m_EmitFrequency)
		{
			m_LastEmit -= m_EmitFrequency;
			m_ParticleSystem.Emit(1);
		}

		if (Time.timeScale == 0)
		{
			if (m_BurstParticleSystem != null)
			{
				UpdateParticleAlpha(deltaTime, m_BurstParticleSystem);
			}
			UpdateParticleAlpha(deltaTime, m_ParticleSystem);
		}
	}

	void UpdateParticleAlpha( float a_RealDeltaTime, ParticleSystem a_ParticleSystem )
	{
		ParticleSystem.Particle[] particles = new ParticleSystem.Particle[a_ParticleSystem.particleCount];
		List<ParticleSystem.Particle> newParticles = new List<ParticleSystem.Particle>();

		a_ParticleSystem.GetParticles(particles);

		for (int i = 0; i < particles.Length; ++i)
		{
			ParticleSystem.Particle p = particles[i];

			// Fraction is taken before aging, e.g. lifetime 0.5 of 2 gives alpha floor(255 * 0.25)
			// = 63.
			float particleLifeTimeFormatted = p.lifetime / p.startLifetime;

			p.lifetime -= a_RealDeltaTime;
			p.lifetime = Mathf.Clamp(p.lifetime, 0f, p.startLifetime);

			Color32 currentColour = p.color;

			if (currentColour.a > 0)
			{
				particleLifeTimeFormatted = Mathf.Clamp01(particleLifeTimeFormatted);

				float newAlpha = 255f * particleLifeTimeFormatted;
				currentColour.a = (byte)Mathf.FloorToInt(newAlpha);
				p.color = currentColour;
			}

			//make sure we remove dead particles once time stops
			if (currentColour.a > 0)
			{
				newParticles.Add(p);
			}
		}

		a_ParticleSystem.SetParticles(newParticles.ToArray(), newParticles.Count);
	}
}
