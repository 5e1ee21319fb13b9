// Replacement for NGUI 2.x's NGUITools: plays a UI sound once through an audio source on the scene's camera (NGUI uses the listener's).
using UnityEngine;

public static class NGUITools
{
	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip == null) return null;

		Camera cam = Camera.main;
		if (cam == null) cam = Object.FindObjectOfType(typeof(Camera)) as Camera;
		if (cam == null || !cam.enabled || !cam.gameObject.activeInHierarchy) return null;

		AudioSource source = cam.audio;
		if (source == null) source = cam.gameObject.AddComponent<AudioSource>();
		source.PlayOneShot(clip);
		return source;
	}
}
