using System;
using UnityEngine;

public static class AudioHelper
{
	const string SFX_VOLUME_PREFS = "SFXVolume";
	const string SFX_MUTED_PREFS = "SFXMuted";
	const string MUSIC_VOLUME_PREFS = "MusicVolume";

	public static event Action<float, float> OnSFXVolumeChanged;
	public static event Action<bool> OnSFXMuteChanged;

	public static float SFXVolume
	{
		get { return PlayerPrefs.GetFloat(SFX_VOLUME_PREFS, 1.0f); }
		set
		{
			float previous = SFXVolume;
			PlayerPrefs.SetFloat(SFX_VOLUME_PREFS, value);
			if (OnSFXVolumeChanged != null && previous != value)
				OnSFXVolumeChanged(value, previous);
		}
	}

	public static bool SFXIsMuted
	{
		get { return PlayerPrefs.GetInt(SFX_MUTED_PREFS, 0) == 1; }
		set
		{
			bool previous = SFXIsMuted;
			PlayerPrefs.SetInt(SFX_MUTED_PREFS, value ? 1 : 0);
			if (OnSFXMuteChanged != null && previous != value)
				OnSFXMuteChanged(value);
		}
	}

	public static float MusicVolume
	{
		get { return PlayerPrefs.GetFloat(MUSIC_VOLUME_PREFS, 1.0f); }
		set { PlayerPrefs.SetFloat(MUSIC_VOLUME_PREFS, value); }
	}
}
