// Stand-in for the Unity engine's ParticleSystem and legacy ParticleEmitter: nothing drawn; play state runs on game time, emitted particles are kept as data.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float lifetime { get; set; }
			public float startLifetime { get; set; }
			public float size { get; set; }
			public float rotation { get; set; }
			public float angularVelocity { get; set; }
			public Color32 color { get; set; }
			public uint randomSeed { get; set; }
		}

		enum State { Idle, Playing, Paused, Stopped }

		public float duration = 5f;
		public bool loop = true;
		public bool playOnAwake = true;
		public bool enableEmission = true;
		public uint randomSeed;
		public Color startColor = Color.white;
		public float startSize = 1f;
		public float startSpeed = 5f;
		public float startLifetime = 5f;
		public float emissionRate = 10f;
		[NonSerialized] State m_State;
		[NonSerialized] float m_PlayTime;
		[NonSerialized] float m_Time;
		[NonSerialized] List<Particle> m_Particles = new List<Particle>();

		// a system that plays on awake counts as started when first looked at
		State Current
		{
			get
			{
				if (m_State == State.Idle && playOnAwake)
					Play(false);
				if (m_State == State.Playing && !loop && Time.time - m_PlayTime >= duration)
					m_State = State.Stopped;
				return m_State;
			}
		}

		public bool isPlaying { get { return Current == State.Playing; } }
		public bool isPaused { get { return Current == State.Paused; } }
		public bool isStopped { get { State s = Current; return s == State.Stopped || s == State.Idle; } }
		public int particleCount { get { return m_Particles.Count; } }
		public float time
		{
			get { return m_State == State.Playing ? Math.Min(Time.time - m_PlayTime, loop ? float.MaxValue : duration) : m_Time; }
			set { m_Time = value; m_PlayTime = Time.time - value; }
		}

		public void Play() { Play(true); }
		public void Play(bool a_WithChildren)
		{
			if (m_State != State.Paused)
				m_Time = 0f;
			m_PlayTime = Time.time - m_Time;
			m_State = State.Playing;
			if (a_WithChildren)
				foreach (ParticleSystem p in Children())
					p.Play(false);
		}

		public void Stop() { Stop(true); }
		public void Stop(bool a_WithChildren)
		{
			m_State = State.Stopped;
			m_Time = 0f;
			if (a_WithChildren)
				foreach (ParticleSystem p in Children())
					p.Stop(false);
		}

		public void Pause() { Pause(true); }
		public void Pause(bool a_WithChildren)
		{
			m_Time = time;
			m_State = State.Paused;
			if (a_WithChildren)
				foreach (ParticleSystem p in Children())
					p.Pause(false);
		}

		public void Clear() { Clear(true); }
		public void Clear(bool a_WithChildren)
		{
			m_Particles.Clear();
			if (a_WithChildren)
				foreach (ParticleSystem p in Children())
					p.Clear(false);
		}

		// fast-forwards to the given time and leaves the system paused there, as Unity does
		public void Simulate(float a_Time) { Simulate(a_Time, true, true); }
		public void Simulate(float a_Time, bool a_WithChildren) { Simulate(a_Time, a_WithChildren, true); }
		public void Simulate(float a_Time, bool a_WithChildren, bool a_Restart)
		{
			m_Time = a_Restart ? a_Time : m_Time + a_Time;
			m_State = State.Paused;
			if (a_WithChildren)
				foreach (ParticleSystem p in Children())
					p.Simulate(a_Time, false, a_Restart);
		}

		public void Emit(int a_Count)
		{
			for (int i = 0; i < a_Count; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.lifetime = p.startLifetime = startLifetime;
				p.size = startSize;
				p.color = startColor;
				p.randomSeed = (uint)Random.Range(0, int.MaxValue);
				m_Particles.Add(p);
			}
		}

		public int GetParticles(Particle[] a_Particles)
		{
			int n = Math.Min(a_Particles.Length, m_Particles.Count);
			m_Particles.CopyTo(0, a_Particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] a_Particles, int a_Size)
		{
			m_Particles.Clear();
			for (int i = 0; i < a_Size && i < a_Particles.Length; i++)
				m_Particles.Add(a_Particles[i]);
		}

		List<ParticleSystem> Children()
		{
			List<ParticleSystem> list = new List<ParticleSystem>(GetComponentsInChildren<ParticleSystem>(true));
			list.Remove(this);
			return list;
		}
	}

	public struct Particle
	{
		public Vector3 position, velocity;
		public float energy, startEnergy, size, rotation, angularVelocity;
		public Color color;
	}

	public sealed class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public bool useWorldSpace = true;
		[NonSerialized] List<Particle> m_Particles = new List<Particle>();

		public int particleCount { get { return m_Particles.Count; } }
		public Particle[] particles { get { return m_Particles.ToArray(); } set { m_Particles = new List<Particle>(value); } }

		// a burst of between minEmission and maxEmission particles at the emitter
		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int a_Count)
		{
			for (int i = 0; i < a_Count; i++)
			{
				Particle p = new Particle();
				p.position = transform.position;
				p.energy = p.startEnergy = Random.Range(minEnergy, maxEnergy);
				p.size = Random.Range(minSize, maxSize);
				p.color = Color.white;
				m_Particles.Add(p);
			}
		}

		public void ClearParticles() { m_Particles.Clear(); }
	}
}
