/*
 * Runs the start-up sequence. It plays up to three full-screen movies separated by short
 * black-splash pauses, then additively loads one randomly chosen scene from levelLoadScenes and
 * starts the theme music. Update then waits for that scene's root object, parents it under this
 * object and asks the level load manager for firstMainLevel. This last step is skipped when
 * m_UsesStreaming is set.
 */
using UnityEngine;
using System.Collections;

public class galdania_LevelLoadRandomizer : MonoBehaviour 
{
    public string[] levelLoadScenes;
    public string rootTag;
		
	public string firstMainLevel;
			
	public bool m_UsesStreaming;
		
	bool loading;
		
	public string crescentVideo;	
	public string blowfishVideo;	
	public string nvidiaVideo;	
	public string introVideo;	
	
	public GameObject blackSplash;

	protected scrAudioSequencer audioSequencer;
	
	public bool nonTegraOverride = false;

	void Awake()
	{

		audioSequencer = (scrAudioSequencer)FindObjectOfType(typeof(scrAudioSequencer));
		
		// Stores the override flag in the secure prefs as 1 or 0 before Start runs.
		SecurePlayerPrefsiCloud.SetInt("overrideNonTegra",nonTegraOverride ? 1 : 0);
	}
	
	IEnumerator Start ()
	{
		// Boot signalling to analytics is suppressed for the whole movie sequence and restored
		// after it.
		Google.analytics.ignoreBootSignal = true;
		
		Debug.Log("Just called to play nvidiaVideo!");
		Handheld.PlayFullScreenMovie(nvidiaVideo,Color.black, FullScreenMovieControlMode.CancelOnInput);
		yield return null;
		
		blackSplash.SetActiveRecursively(false);
		yield return new WaitForSeconds(0.5f);
			
		// When the second movie name is empty, the black splash is shown for two seconds instead.
		if(blowfishVideo != string.Empty)
		{
			Debug.Log("Just called to play blowfishVideo!");
			Handheld.PlayFullScreenMovie(blowfishVideo,Color.black, FullScreenMovieControlMode.CancelOnInput);
			yield return null;
		}
		else
		{
			blackSplash.SetActiveRecursively(true);
			yield return new WaitForSeconds(2.0f);
		}
		
		// The intro movie plays unless the stored doCinematics value is something other than 1.
		// The value defaults to 1.
		if(SecurePlayerPrefsiCloud.GetInt("doCinematics",1,false) == 1)
		{
			blackSplash.SetActiveRecursively(true);
				
			blackSplash.SetActiveRecursively(false);
			yield return new WaitForSeconds(0.5f);
		
			Debug.Log("Just called to play introVideo!");
			Handheld.PlayFullScreenMovie(introVideo,Color.black, FullScreenMovieControlMode.CancelOnInput);
			yield return null;
		}
		
		Debug.Log ("Finished intro movie");
		Google.analytics.ignoreBootSignal = false;
		// Random.Range with int bounds excludes the upper bound, so idx runs from 0 to Length-1.
		int idx = Random.Range(0, levelLoadScenes.Length);
        Debug.Log ("Going to load scene [" + levelLoadScenes[idx] + "]. IDX = [" + idx + "].");
	    Application.LoadLevelAdditive (levelLoadScenes[idx]);
		loading = true;
		audioSequencer.PlayThemeMusic();		
	}
	
	void Update()
	{
	    if (!m_UsesStreaming && loading)
		{
            // GameObject.Find matches by name, so rootTag must hold the root object's name. It is
            // looked up every frame until found.
            GameObject rootGO = GameObject.Find(rootTag);
	        if (rootGO != null)
	        {
                rootGO.transform.parent = transform;
				loading = false;
				galdania_LevelLoadManager.Instance.LoadLevel(firstMainLevel);
	        }
	    }
	}
}
