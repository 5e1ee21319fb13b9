// Replacement for NGUI 2.x's NGUITools: plays a UI sound once through the scene's audio listener.
using UnityEngine;

public static class NGUITools
{
	static AudioListener mListener;

	public static AudioSource PlaySound(AudioClip clip)
	{
		if (clip != null)
		{
			if (mListener == null)
			{
				mListener = Object.FindObjectOfType(typeof(AudioListener)) as AudioListener;

				if (mListener == null)
				{
					Camera cam = Camera.main;
					if (cam == null) cam = Object.FindObjectOfType(typeof(Camera)) as Camera;
					if (cam != null) mListener = cam.gameObject.AddComponent<AudioListener>();
				}
			}

			if (mListener != null && mListener.enabled && mListener.gameObject.activeInHierarchy)
			{
				AudioSource source = mListener.audio;
				if (source == null) source = mListener.gameObject.AddComponent<AudioSource>();
				source.PlayOneShot(clip);
				return source;
			}
		}
		return null;
	}
}
