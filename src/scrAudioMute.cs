/*
 * Plays short sound effects round-robin over a pool of AudioSources, each clip at its own volume
 * scaled by the SFX master volume. A separate special source plays clips looped or once. Volume
 * and mute follow the SFX settings through events subscribed in Awake and removed in OnDestroy.
 * When alwaysPlayRandom is set, Update plays a random clip after each random delay.
 */
using UnityEngine;
using System.Collections;

public class scrAudioMute : MonoBehaviour {

	public AudioSource[] sources;
	public AudioClip[] clips;
	/// <summary>
	/// Indexed in parallel: volumes[i] scales clips[i] when it is played, and OnSFXVolumeChanged
	/// also uses volumes[i] for sources[i].
	/// </summary>
	public float[] volumes;
	public AudioSource special;
	public float masterVolume;
	public float randomDelay = 7.0f;
	public float baseDelay = 4.0f;
	public bool alwaysPlayRandom;
	
	protected float currentDelay = 10.0f;
	protected bool muted = false;
	protected int slot;
	
	protected scrTimeKeeper sTK;
	
	void Awake()
	{
		masterVolume = AudioHelper.SFXVolume;
		if(special != null)
		{
			special.volume = masterVolume;
		}
		sTK = scrTimeKeeper.Instance;
		AudioHelper.OnSFXVolumeChanged += OnSFXVolumeChanged;
		AudioHelper.OnSFXMuteChanged += OnSFXMuteChanged;
	}
	
	void OnDestroy()
	{
		AudioHelper.OnSFXVolumeChanged -= OnSFXVolumeChanged;
		AudioHelper.OnSFXMuteChanged -= OnSFXMuteChanged;
	}
	
	void Start () 
	{
		slot = 0;
		bool m = AudioHelper.SFXIsMuted;
		foreach(AudioSource source in sources)
		{
			source.mute = m;
		}
		if(special != null)
		{
			special.mute = m;
		}
	}
	
	void OnSFXVolumeChanged( float aCurrentVolume, float aPrevVolume )
	{
		if( special != null )
		{
			// The special source is scaled by the ratio of the new to the old master volume, so it
			// keeps its per-clip level. For example, 0.3 at a master of 0.6 becomes 0.15 when the
			// master drops to 0.3. From a master of 0 it takes the new value directly.
			special.volume = masterVolume > 0.0f ? special.volume * aCurrentVolume / masterVolume : aCurrentVolume;
		}
		masterVolume = aCurrentVolume;
		for( int i=0; i<sources.Length; i++ )
		{
			sources[i].volume = volumes[i] * masterVolume;
		}
	}
	
	void OnSFXMuteChanged( bool aIsMuted )
	{
		foreach(AudioSource source in sources)
		{
			source.mute = aIsMuted;
		}
		if(special != null)
		{
			special.mute = aIsMuted;
		}
	}
	
	void Update () 
	{
		if(alwaysPlayRandom)
		{
			currentDelay -= Time.deltaTime;
			if(currentDelay < 0.0f)
			{
				// Each next delay falls between baseDelay and baseDelay + randomDelay, which is 4
				// to 11 seconds with the defaults. The first clip waits out the initial 10.
				currentDelay = baseDelay + Random.value*randomDelay;
				PlaySFX(Mathf.Min((int)(Random.value*(float)clips.Length), clips.Length - 1));
			}
		}
	}
	
	public void PlaySFX(int index)
	{
		if(!muted)
		{
			sources[slot].Stop();
			sources[slot].volume = volumes[index]*masterVolume;
			sources[slot].PlayOneShot(clips[index]);
			// Stopping the slot first cuts off whatever it was playing, so with n sources at most
			// n clips overlap.
			slot = (slot+1)%sources.Length;
		}
	}
	
	public bool IsSpecialPlaying()
	{
		return special.isPlaying;
	}
	
	public void LoopSpecial(int index)
	{
		if(!muted)
		{
			special.Stop();
			special.volume = volumes[index]*masterVolume;
			special.loop = true;
			special.clip = clips[index];
			special.Play();
		}
	}
	
	public void StopSpecial()
	{
		if(special != null && special.isPlaying)
		{
			special.Stop();
		}
	}

	public void SetSpecialPitch(float newPitch)
	{
		special.pitch = newPitch;
	}
		
	public void PlaySpecial(int index)
	{
		if(!muted && special != null)
		{
			special.Stop();
			special.volume = volumes[index]*masterVolume;
			special.loop = false;
			special.PlayOneShot(clips[index]);
		}
	}
	
	public void SetMasterVolume(float vol)
	{
		if(special != null)
		{
			special.volume = masterVolume > 0.0f ? special.volume*vol/masterVolume : vol;
		}
		masterVolume = vol;
	}
	
	public void PlaySFXDelayed(int index, float waitTime)
	{
		StartCoroutine (DelayedSFX (index, waitTime));
	}
	
	IEnumerator DelayedSFX(int index, float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		// Skipped if the time keeper reports game over when the delay ends.
		if(!sTK.b_gameOver)
		{
			PlaySFX(index);
		}
	}
}
