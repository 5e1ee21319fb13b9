/*
 * Plays voice-over clips on this object's AudioSource. After game over it waits four seconds of
 * real time and plays a random victory or defeat clip, and when resources are gained it sometimes
 * plays a random ambient clip. Volume and mute follow the SFX settings, first in Start and then
 * through change events subscribed while the component is enabled.
 */
using UnityEngine;
using System.Collections;

public class VoiceOverManager : MonoBehaviour {
	
	public AudioClip[] m_Victory;
	public AudioClip[] m_Defeat;
	public AudioClip[] m_LifeLost;
	public AudioClip[] m_Ambient;
	
	private AudioSource m_Source;
	public float m_AmbientThresh = 0.01f;
	
	
	// Use this for initialization
	void Start () {
		m_Source = GetComponent<AudioSource>();
		m_Source.volume = AudioHelper.SFXVolume;
		m_Source.mute = AudioHelper.SFXIsMuted;
	}
	
	void OnEnable()
	{
		GameControl.onGameOverE += GameOver;
		GameControl.onLifeE += LifeLost;
		GameControl.onResourcesGainedE += ResourcesGained;
		AudioHelper.OnSFXVolumeChanged += VolumeChanged;
		AudioHelper.OnSFXMuteChanged += MuteChanged;
	}
	
	void OnDisable()
	{
		GameControl.onGameOverE -= GameOver;
		GameControl.onLifeE -= LifeLost;
		GameControl.onResourcesGainedE -= ResourcesGained;
		AudioHelper.OnSFXVolumeChanged -= VolumeChanged;
		AudioHelper.OnSFXMuteChanged -= MuteChanged;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void LifeLost()
	{
	}
	
	void GameOver(bool win)
	{
		StartCoroutine( _GameOver(win) );
	}
	
	IEnumerator _GameOver( bool win )
	{
		yield return StartCoroutine(HelperFunctions.WaitForSecondsRealtime(4.0f));
		
		if( win )
		{
			// Random.value times the length gives an index from 0 to Length-1. The clamp covers
			// Random.value returning exactly 1: with 3 clips that would give 3, which is clamped
			// to 2.
			m_Source.PlayOneShot(m_Victory[Mathf.Clamp((int)(Random.value*(float)m_Victory.Length), 0, m_Victory.Length-1)]);
		}
		else
		{
			m_Source.PlayOneShot(m_Defeat[Mathf.Clamp((int)(Random.value*(float)m_Defeat.Length), 0, m_Defeat.Length-1)]);
		}
	}
	
	void ResourcesGained( int id, int gain )
	{
		// With the default threshold of 0.01, about one resource gain in a hundred tries an
		// ambient clip, and the try is skipped if the source is already playing.
		if( Random.value < m_AmbientThresh )
		{
			if( !m_Source.isPlaying )
			{
				m_Source.PlayOneShot(m_Ambient[Mathf.Clamp((int)(Random.value*(float)m_Ambient.Length), 0, m_Ambient.Length-1)]);
			}
		}
	}
	
	void VolumeChanged(float now, float prev)
	{
		m_Source.volume = now;
	}
	
	void MuteChanged(bool muted)
	{
		m_Source.mute = muted;
	}
}
