using UnityEngine;

public class LevelMusicManager : MonoBehaviour
{
	public const string TAG_MENU = "Menu";
	public const string TAG_ACTION = "Action";
	public const string TAG_ASYNC = "Async";

	public AudioSource m_MusicSource;
	public AudioSource m_AmbientSource;
	public AudioClip menuMusic;
	public AudioClip asyncMusic;
	public AudioClip victoryMusic;
	public AudioClip defeatMusic;
	public AudioClip[] actionMusic = new AudioClip[0];
	public AudioClip[] ambientSounds = new AudioClip[0];
	public float fadeDuration = 1.0f;

	public string audioTag = string.Empty;
	public bool fadeInAudio = true;
	public bool fadeOutAudio = true;
	public bool fadingOut;
	public float TargetVolume = 1.0f;

	private float m_Volume = 1.0f;
	private float m_Fade = 1.0f;
	private bool m_FadingIn;
	private float m_LastRealTime;
	private float m_TargetFrom;
	private float m_TargetTo;
	private float m_TargetDuration;
	private float m_TargetElapsed = -1.0f;

	public float volume
	{
		get { return m_Volume; }
		set { m_Volume = value; ApplyVolume(); }
	}

	public float pitch
	{
		get { return m_MusicSource.pitch; }
		set { m_MusicSource.pitch = value; }
	}

	void Awake()
	{
		if (m_MusicSource == null)
			m_MusicSource = gameObject.AddComponent<AudioSource>();
		m_MusicSource.loop = true;
		m_LastRealTime = Time.realtimeSinceStartup;
	}

	// Fades run on real time, so music keeps fading while the game is paused.
	void Update()
	{
		float dt = Time.realtimeSinceStartup - m_LastRealTime;
		m_LastRealTime = Time.realtimeSinceStartup;
		float step = fadeDuration > 0 ? dt / fadeDuration : 1.0f;
		if (fadingOut)
		{
			m_Fade -= step;
			if (m_Fade <= 0)
			{
				m_Fade = 0;
				fadingOut = false;
				m_MusicSource.Stop();
				audioTag = string.Empty;
			}
		}
		else if (m_FadingIn)
		{
			m_Fade = Mathf.Min(1.0f, m_Fade + step);
			m_FadingIn = m_Fade < 1.0f;
		}
		if (m_TargetElapsed >= 0)
		{
			m_TargetElapsed += dt;
			TargetVolume = Mathf.Lerp(m_TargetFrom, m_TargetTo, m_TargetDuration > 0 ? m_TargetElapsed / m_TargetDuration : 1.0f);
			if (m_TargetElapsed >= m_TargetDuration)
				m_TargetElapsed = -1.0f;
		}
		ApplyVolume();
	}

	void ApplyVolume()
	{
		if (m_MusicSource != null)
			m_MusicSource.volume = m_Volume * TargetVolume * m_Fade;
	}

	public void ChangeTargetVolumeOverTime(float a_Target, float a_Duration)
	{
		m_TargetFrom = TargetVolume;
		m_TargetTo = a_Target;
		m_TargetDuration = a_Duration;
		m_TargetElapsed = 0.0f;
	}

	public void Stop()
	{
		if (fadeOutAudio && m_MusicSource.isPlaying && m_Fade > 0)
		{
			fadingOut = true;
		}
		else
		{
			m_MusicSource.Stop();
			audioTag = string.Empty;
		}
	}

	AudioClip Play(AudioClip a_Clip, string a_Tag, bool a_Loop)
	{
		fadingOut = false;
		audioTag = a_Tag;
		m_MusicSource.clip = a_Clip;
		m_MusicSource.loop = a_Loop;
		m_MusicSource.Play();
		m_Fade = fadeInAudio ? 0.0f : 1.0f;
		m_FadingIn = fadeInAudio;
		ApplyVolume();
		return a_Clip;
	}

	public void PlayMenuMusic()
	{
		Play(menuMusic, TAG_MENU, true);
	}

	public void PlayActionMusic(int a_Index)
	{
		if (actionMusic.Length > 0)
			Play(actionMusic[a_Index % actionMusic.Length], TAG_ACTION, true);
	}

	public void PlayAsyncMusic()
	{
		Play(asyncMusic, TAG_ASYNC, true);
	}

	public AudioClip PlayVictoryMusic()
	{
		return Play(victoryMusic, "Victory", false);
	}

	public AudioClip PlayDefeatMusic()
	{
		return Play(defeatMusic, "Defeat", false);
	}

	public void PlayAmbientSound(int a_Index)
	{
		if (a_Index < 0 || a_Index >= ambientSounds.Length)
			return;
		if (m_AmbientSource == null)
			m_AmbientSource = gameObject.AddComponent<AudioSource>();
		m_AmbientSource.clip = ambientSounds[a_Index];
		m_AmbientSource.volume = m_Volume;
		m_AmbientSource.Play();
	}
}
