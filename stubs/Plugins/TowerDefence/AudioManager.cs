// Replacement for the tower-defence toolkit's AudioManager: plays one-shot sounds from a temporary source at a position.
using UnityEngine;

public static class AudioManager
{
	public static void PlaySound(AudioClip clip, Vector3 pos, float volume)
	{
		if (clip == null)
			return;
		GameObject go = new GameObject("OneShotAudio");
		go.transform.position = pos;
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.volume = volume;
		source.Play();
		Object.Destroy(go, clip.length);
	}
}
