// Stand-in for the Unity engine's legacy Animation: nothing moves; Play/CrossFade/Stop keep the states the scripts read.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public bool enabled;
		public float time;
		public float speed = 1f;
		public float weight;
		public int layer;
		public WrapMode wrapMode;

		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public WrapMode wrapMode;
		[NonSerialized] Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();

		// a state for any name: states are made on first use
		public AnimationState this[string a_Name]
		{
			get
			{
				AnimationState s;
				if (!m_States.TryGetValue(a_Name, out s))
				{
					s = new AnimationState();
					s.name = a_Name;
					s.wrapMode = wrapMode;
					if (clip != null && clip.name == a_Name)
						s.clip = clip;
					m_States[a_Name] = s;
				}
				return s;
			}
		}

		public bool isPlaying { get { foreach (AnimationState s in m_States.Values) if (s.enabled) return true; return false; } }

		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(string a_Name)
		{
			foreach (AnimationState s in m_States.Values)
				s.enabled = false;
			AnimationState st = this[a_Name];
			st.enabled = true;
			st.time = 0f;
			st.weight = 1f;
			return true;
		}

		public void CrossFade(string a_Name) { Play(a_Name); }
		public void CrossFade(string a_Name, float a_FadeLength) { Play(a_Name); }
		public AnimationState CrossFadeQueued(string a_Name) { return this[a_Name]; }
		public AnimationState CrossFadeQueued(string a_Name, float a_FadeLength) { return this[a_Name]; }

		public void Stop() { foreach (AnimationState s in m_States.Values) { s.enabled = false; s.time = 0f; } }
		public void Stop(string a_Name) { AnimationState s; if (m_States.TryGetValue(a_Name, out s)) { s.enabled = false; s.time = 0f; } }

		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
	}
}
