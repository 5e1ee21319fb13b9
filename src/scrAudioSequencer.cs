/*
 * Music controller that persists across scenes: Awake keeps it through scene loads, makes it the
 * singleton and keeps the screen awake. Public calls request a track by setting gotoMusic and
 * stopping mm, and Update starts the request only once mm is not fading out. Update also follows
 * the device between the two landscape orientations. Music volume is the shared music setting
 * times mVol.
 */
using UnityEngine;

public class scrAudioSequencer : MonoBehaviour {
	public LevelMusicManager mm;
	public AudioSource[] m_SpecialSounds;
	public float mVol;
	
	protected bool playing = false;
	
	/// <summary>
	/// Reads and writes AudioHelper.MusicVolume, so SetMasterVolume changes the shared setting,
	/// while SetVolume changes only this component's multiplier.
	/// </summary>
	public float masterVolume
	{
		get { return AudioHelper.MusicVolume; }
		set { AudioHelper.MusicVolume = value; }
	}
	
	int levelMusicIndex = 0;
	int currMusicIndex = 0;
	bool levelMusicPlaying = false;
	bool PlayApplause = false;
	
	/// <summary>
	/// Pending request read by Update: -1 none, 0 menu music, 1 next action track, 2 current action
	/// track again, 3 async music.
	/// </summary>
	int gotoMusic = -1;
	
	protected bool mirroring = false;
	
	float currPitchLevel = 1.0f;
	
	public bool m_PlayThemeOnStart = false;

	static scrAudioSequencer instance;
	
	private scrAudioSequencer()
	{
	}
	
	/// <summary>
	/// Returns null outside play mode. Otherwise, if no instance has woken yet, it searches the
	/// scene for one.
	/// </summary>
	public static scrAudioSequencer Instance
	{
		get
		{
			//Prevents warning spam when not in play mode
			if (!Application.isPlaying)
			{
				return null;
			}
			
			if(instance == null)
			{
				instance = (scrAudioSequencer)FindObjectOfType(typeof(scrAudioSequencer));
			}
			return instance;
		}
	}
	
	public float pitch
	{
		get { return mm.pitch; }
		set { mm.pitch = value; }
	}
	
	public void SetMasterVolume(float vol)
	{
		masterVolume = vol;
		mm.volume = masterVolume*mVol;
	}
	
	public void SetVolume(float vol)
	{
		mVol = vol;
		mm.volume = masterVolume*mVol;
	}
	
	void Awake()
	{
		//This script should remain throughout the whole game creation process
		DontDestroyOnLoad(this);
		//Set the singleton instance
		instance = this;
		
		playing = false;
		mVol = 1;

		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Start () 
	{
		mm.volume = masterVolume*mVol;
		
		mm.Stop();

		if(m_PlayThemeOnStart)
		{
			PlayThemeMusic();
		}
	}
	
	void Update () 
	{
		if(gotoMusic == 0 && !mm.fadingOut)
		{
			levelMusicPlaying = false;
			mm.volume = masterVolume * mVol;
			mm.PlayMenuMusic();
			gotoMusic = -1;
		}
		else if( gotoMusic == 1 && !mm.fadingOut)
		{
			levelMusicPlaying = true;
			mm.TargetVolume = 0.4f;
			mm.PlayActionMusic(levelMusicIndex);
			int numTracks = mm.actionMusic.Length;
			currMusicIndex = levelMusicIndex;
			// Advances the rotation so the next PlayLevelMusic picks the following track. For
			// example, with 3 tracks index 2 wraps to 0, while currMusicIndex keeps the track now
			// playing for ResumeLevelMusic.
			levelMusicIndex = (levelMusicIndex + 1) % numTracks;
			gotoMusic = -1;
			mm.fadeInAudio = true;
			mm.fadeOutAudio = true;
		}
		else if( gotoMusic == 2 && !mm.fadingOut)
		{
			levelMusicPlaying = true;
			mm.PlayActionMusic(currMusicIndex);
			gotoMusic = -1;
		}
		else if( gotoMusic == 3 && !mm.fadingOut)
		{
			levelMusicPlaying = false;
			mm.TargetVolume = 0.2f;
			mm.PlayAsyncMusic();
			gotoMusic = -1;
		}
		
		if(Input.deviceOrientation == DeviceOrientation.LandscapeRight)
		{
			Screen.orientation = ScreenOrientation.LandscapeRight;
		}
		if(Input.deviceOrientation == DeviceOrientation.LandscapeLeft)
		{
			Screen.orientation = ScreenOrientation.LandscapeLeft;
		}
	}

	public void PlaySpecialSound(int index, float volume)
	{
		// Out-of-range indexes are ignored.
		if (index >= 0 && index < m_SpecialSounds.Length)
		{
			m_SpecialSounds[index].volume = volume;
			m_SpecialSounds[index].Play();
		}
	}
	
	public void Stop()
	{
		mm.Stop();
	}
	
	public void PlayLevelMusic()
	{
		gotoMusic = 1;
		mm.Stop();
	}	
	
	public void PlayThemeMusic()
	{
		//Added so as to not restart it every level pass
		if(mm.audioTag != LevelMusicManager.TAG_MENU)
		{
			gotoMusic = 0;
			mm.Stop();
		}
	}
	
	public void PlayAsyncThemeMusic()
	{
		gotoMusic = 3;
		mm.Stop();
	}
	
	public void PlayRainbowMusic()
	{
		levelMusicPlaying = false;
		mm.PlayAmbientSound(2);
	}
	
	public void PlayGameOverMusic()
	{
		mm.PlayAmbientSound(5);
	}
	
	//use this for resuming paused level music that just turns off the
	//lpfilter when the game is re-unpaused
	public void ResumeLevelMusic()
	{
		mm.Stop();
		gotoMusic = 2;
	}

	void screenMirroringDidStartEvent()
	{
		mirroring = true;
	}
	void screenMirroringDidStopEvent()
	{
		mirroring = false;
	}
}
