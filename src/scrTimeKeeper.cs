/*
 * Keeps the game's own clocks: each Update copies Unity's frame time into f_time and f_deltaTime
 * while unpaused, reads real time from realtimeSinceStartup always, and tracks unscaled play time
 * while a game runs. Pausing zeroes Time.timeScale and these deltas and remembers the prior scale
 * for ResumeTime; a gradual pause lerps the scale down to 0 first. Camera shakes run through
 * iTween, are timed and delayed on f_time, and restore the camera's start position when done.
 * Other scripts reach it through Instance.
 */
using UnityEngine;
using System.Collections;

public class scrTimeKeeper : MonoBehaviour {

	public float f_time;
	public float f_deltaTime;
	private bool initialised = false;
	private float f_gameTime;

	public float f_realTime;
    public float f_realTimeWithPause;
	public float f_realDeltaTime;
    public float f_realDeltaTimeWithPause;
	public bool b_autoStart;
	public bool b_paused;

	public bool b_gameOver;
	public bool b_gameStarted;
	public bool b_inGame;//true after presscont and tutorial
	
	scrAudioSequencer sMusic;
    float f_lastTimeScaleFromPaused = 1.0f;

	protected float pauseTicker;
    bool b_CancelPauseTimeCoroutine = false;

    #region Singleton

    private scrTimeKeeper() { }

    /// <summary>
    /// Outside play mode this returns null; otherwise the first scrTimeKeeper found is cached.
    /// </summary>
    public static scrTimeKeeper Instance {
		get {
			if(!Application.isPlaying) {
				return null;
			}
			if (instance == null)
				instance = FindObjectOfType(typeof(scrTimeKeeper)) as scrTimeKeeper;
			return instance;
		}
	}
	private static  scrTimeKeeper instance;

    #endregion  
	
	#region Camera Shake

	bool bCamShake = true;
	public Camera cameraToShake;

	private bool 	bShaking;
	private float 	shakeStartTime;
	private float 	shakeStartDelay;
	private Vector3 shakeAmount= new Vector3(0.25f,0.25f,0.25f);
	private float 	shakeTime	= 0.25f;
	private float 	shakeMag 	= 0;
    private Vector3 camOriginalLocalPos;

    #endregion

	#region Unity
	void Start () {
        b_paused = !b_autoStart;
        f_time = 0.0f;
        f_deltaTime = 0.0f;

        f_realTimeWithPause = Time.realtimeSinceStartup;
        f_realDeltaTimeWithPause = 0.0f;

        f_realTime = Time.realtimeSinceStartup;
        f_realDeltaTime = 0.0f;

        b_gameOver = false;
        b_gameStarted = false;
        initialised = false;
        f_gameTime = 0.0f;

        sMusic = scrAudioSequencer.Instance;

        pauseTicker = f_realTime;

        if (b_paused == false) {
            Time.timeScale = 1.0f;
        }
        if (cameraToShake != null) {
            camOriginalLocalPos = cameraToShake.transform.localPosition;
        }
	}
	
	public scrAudioSequencer GetAudioSequencer() {
		return sMusic;
	}
	
	public void Restart () {
		Debug.LogError("Restarting timekeeper...");
        // Unlike Start, this clears b_inGame and leaves b_gameStarted as it is.
        b_paused = !b_autoStart;
        f_time = 0.0f;
        f_deltaTime = 0.0f;

        f_realTimeWithPause = Time.realtimeSinceStartup;
        f_realDeltaTimeWithPause = 0.0f;

        f_realTime = Time.realtimeSinceStartup;
        f_realDeltaTime = 0.0f;

        b_gameOver = false;
        initialised = false;
        f_gameTime = 0.0f;
        b_inGame = false;//true after presscont and tutorial
        if (b_paused == false) {
            Time.timeScale = 1.0f;
        }
	}
	#endregion

	#region CameraShake
	public void ShakeCamera (float mag, float time, float delay) {
		if(bCamShake && cameraToShake != null) {
			shakeTime 		= time;
			shakeStartDelay = delay;
			shakeMag 		= mag;
            
			// A non-zero delay is stored and counted down in Update on f_deltaTime, so it waits in
			// game time and stalls while paused; a later call overwrites a pending one.
			if(delay== 0) {
				DoTheShake();
			}
		}
	}
	
	private void DoTheShake () {
        // Each axis shakes by 0.25 times mag, for example 0.5 for a mag of 2.
        iTween.ShakePosition(cameraToShake.gameObject, shakeAmount * shakeMag, shakeTime);
        bShaking = true;
        shakeStartTime = f_time;
        shakeStartDelay = 0.0f;
        shakeMag = 0.0f;
	}
	#endregion
	
	#region Chronology
    /// <summary>
    /// Sets the time scale and frame time to zero to effectively pause all movement
    /// within the game.
    /// </summary>
	public void PauseTime() {
        b_paused = true;
        b_CancelPauseTimeCoroutine = true;
        // A zero scale is not stored, so pausing twice still resumes to the last running scale.
        if (Time.timeScale != 0.0f) {
            f_lastTimeScaleFromPaused = Time.timeScale;
        }
		Time.timeScale = 0.0f;
		f_deltaTime = 0.0f;
		f_realDeltaTimeWithPause = 0.0f;
	}

    /// <summary>
    /// Sets the time scale and frame time to zero to effectively pause all movement
    /// within the game over the given duration.
    /// </summary>
    public void PauseTimeGradually(float duration, System.Action completeCallback)
    {
        b_paused = true;
        b_CancelPauseTimeCoroutine = false;
        StartCoroutine(PauseTimeCoroutine(duration, completeCallback));
    }

    private IEnumerator PauseTimeCoroutine(float duration, System.Action completeCallback)
    {
        if (b_CancelPauseTimeCoroutine == false)
        {
			float initialTimeScale = Time.timeScale;
			// Progress is measured on f_realTime, which Update keeps advancing as the scale falls.
			// For example, over 2 seconds from scale 1, progress after 0.5 s is 0.25 and the scale
			// is 0.75.
			float endRealTime = f_realTime + duration;
			
			 while ((f_realTime < endRealTime) && b_CancelPauseTimeCoroutine == false)
			 {
                 if (b_CancelPauseTimeCoroutine == true)
                 {
                     break;
                 }

				 float amountComplete = Mathf.Clamp01(( duration - (endRealTime - f_realTime)) / duration);
				 float newTimeScale = Mathf.Lerp(initialTimeScale, 0, amountComplete);
                 Time.timeScale = newTimeScale;
                 yield return null;
             }
             // A PauseTime or ResumeTime call during the ramp sets the cancel flag and ends the
             // loop, skipping the final pause, but the callback still runs. With a duration of 0
             // the loop is skipped and the pause happens at once.
             if (b_CancelPauseTimeCoroutine == false)
             {
                Time.timeScale = initialTimeScale;
                PauseTime();                
             } 
             if(completeCallback != null) {
                completeCallback();
             }
        }
        else
        {
            if (completeCallback != null) {
                completeCallback();
            }
        }
    }
    
    /// <summary>
    /// Resumes the frame time to the previous state.
    /// </summary>
	public void ResumeTime() {
        b_paused = false;
        b_CancelPauseTimeCoroutine = true;
        Time.timeScale = f_lastTimeScaleFromPaused;
	}

    /// <summary>
    /// Sets the time scale value that the game will resume to in the next
    /// ResumeTime() call if the time is paused.
    /// </summary>
    public void SetTimeScaleToResumeTo(float a_TimeScaleToResumeTo)
    {
        f_lastTimeScaleFromPaused = a_TimeScaleToResumeTo;
    }
	
	public void PreSetMenus () {
	}
	
	public void PreStartGame () {
		b_inGame = true;
	}
	
	public void StartGame () {
		b_gameStarted = true;
		b_gameOver = false;
        f_gameTime = 0.0f;
        // Gives f_deltaTime a small nonzero value until the next Update sets it.
        f_deltaTime = 0.001f;

		b_paused = false;
	}
	
	public void EndGame () {
		b_gameStarted = false;
		b_gameOver = true;
		if(sMusic != null) {
			sMusic.PlayThemeMusic();
		}
	}
	
	public int GetGameTime () {
		// Hundredths of a second, truncated: 12.345 s gives 1234.
		return (int)(f_gameTime*100);
	}
	public float GetGameTimeF () {
		return f_gameTime;
	}
	
	public string FormatTime (float t) {
		string s= string.Empty;
		int i, j;
		int m= 0;
		if(m> 0) {
			i= Mathf.FloorToInt(t- m*60);
			j= Mathf.FloorToInt((t-i-m*60)*10); //1 decimal place resolution
			s= string.Format("{0:D}m {1:D}.{2:D}s", m, i, j);
		} else {
			// Seconds are not split into minutes, and the tenth is truncated: 65.47 gives "65.4s".
			i= Mathf.FloorToInt(t);
			j= Mathf.FloorToInt((t-i)*10); //1 decimal place resolution
			s= string.Format("{0:D}.{1:D}s", i, j);
		}
		return s;
	}
	public string FormatTimeShort (float t) {
		string s= string.Empty;
		int i, j;
		int m= 0;
		if(m> 0) {
			i= Mathf.FloorToInt(t- m*60);
			j= Mathf.FloorToInt((t-i-m*60)*10); //1 decimal place resolution
			s= string.Format("{0:D}m {1:D}.{2:D}s", m, i, j);
		} else {
			// Only whole seconds are shown: 65.47 gives "65s".
			i= Mathf.FloorToInt(t);
			j= Mathf.FloorToInt((t-i)*10); //1 decimal place resolution
			s= string.Format("{0:D}s", i);
		}
		return s;
	}

	void Update () {
		if(!initialised) {
			initialised= true;
		}
		
		// Measured straight from the real clock, so it includes paused time and any long frame.
		f_realDeltaTime= Time.realtimeSinceStartup- f_realTime; //to handle spikey realtimes
		f_realTime= Time.realtimeSinceStartup;
		if (b_paused == false) {
			f_time+= Time.deltaTime;
			f_deltaTime= Time.deltaTime;
			if(b_gameStarted && !b_gameOver) {
				// Dividing by the scale undoes slow motion: at scale 0.5, a scaled delta of 0.01 s
				// adds 0.02 s of game time.
				f_gameTime += (Time.deltaTime / Time.timeScale);
			}

			//realDeltaTimeWithPause
			f_realDeltaTimeWithPause= f_realDeltaTime;

			f_realTimeWithPause += f_realDeltaTimeWithPause;
		} else {
			// While paused nothing advances f_time, so shakes timed on it freeze too.
			f_deltaTime = 0.0f;
			f_realDeltaTimeWithPause= 0.0f;
		}

        // shake camera work
        if (bShaking) {
			// The shake ends once f_time has moved shakeTime past its start; the tween is then
			// stopped and the camera returned to the local position captured in Start.
			if (f_time - shakeStartTime > shakeTime) {
				bShaking = false;
                iTween.Stop(cameraToShake.gameObject);
				cameraToShake.transform.localPosition= camOriginalLocalPos;
			}
        }
		else if(shakeStartDelay> 0f) {//delayed shake
			// Only counted down when no shake is running.
			shakeStartDelay -= f_deltaTime;
			if(shakeStartDelay<= 0f) {
				DoTheShake();
			}
		}
	}
	#endregion
}
