// Stand-in for the Unity engine's AudioSource and AudioClip: no sound; Play/Stop set the state the scripts read.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; set; }
	}

	public sealed class AudioSource : Behaviour
	{
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		public bool playOnAwake = true;
		public AudioClip clip;
		public float time;
		[NonSerialized] bool m_Playing;

		public bool isPlaying { get { return m_Playing; } }

		public void Play() { m_Playing = true; }
		public void Play(ulong a_Delay) { m_Playing = true; }
		public void Stop() { m_Playing = false; time = 0f; }
		public void Pause() { m_Playing = false; }
		public void PlayOneShot(AudioClip a_Clip) { }
		public void PlayOneShot(AudioClip a_Clip, float a_VolumeScale) { }
	}
}
