/*
 * Loads a level in two steps through an intermediate blank scene. LoadLevel shows the loading
 * screen and spinner, remembers the target and loads the blank scene. FlagBlankLevelLoaded, once
 * called while that scene is loaded, collects garbage and loads the target. DisableLoadingGUI
 * hides the GUI and clears the pending request, and the static reference always points to the
 * manager whose Awake ran last.
 */
using UnityEngine;

public class galdania_LevelLoadManager : MonoBehaviour {
	/* --------------
	 * CLASS MEMBERS
	 * ------------*/
	private static galdania_LevelLoadManager m_LevelLoadManager;
	public GameObject m_LoadScreen;
	public GameObject m_Spinner;
	private string m_LevelToLoad		= string.Empty;
	private bool m_LoadingLevel			= false;
	public float m_StartTime			= 0.0f;
	
	private galdania_LevelLoadManager()
	{
	}
	
	#region ACCESSOR_METHODS
	public string LevelLoaded()
	{
		return m_LevelToLoad;
	}
	public bool IsLoadingLevel
	{
		get { return m_LoadingLevel; }
	}
	#endregion
	
	public static galdania_LevelLoadManager InstanceCheck()
	{
		return m_LevelLoadManager;
	}
	/// <summary>
	/// Logs an error but still returns null when no manager has woken. InstanceCheck returns the
	/// same reference without logging.
	/// </summary>
	public static galdania_LevelLoadManager Instance
	{
		get
		{
			if ( m_LevelLoadManager == null )
			{
				Debug.LogError("level load manage ris null");
			}
			
			return m_LevelLoadManager;
		}
	}

    void Awake()
	{
		m_LevelLoadManager = this;
	}
	
	public void FlagBlankLevelLoaded()
	{
		// Does nothing unless a load is pending, the blank scene is current and the target can be
		// loaded.
		if ( m_LoadingLevel == true && Application.loadedLevelName == "scBlankScene" && Application.CanStreamedLevelBeLoaded(m_LevelToLoad) == true )
		{
			System.GC.Collect();
			Debug.Log("Loading " + m_LevelToLoad);
			Application.LoadLevel(m_LevelToLoad);
		}
	}
	
	public void LoadLevel( string a_LevelName )
	{
		m_StartTime = Time.realtimeSinceStartup;
		
		m_LoadScreen.SetActiveRecursively( true );
		m_Spinner.SetActiveRecursively( true );
		m_LevelToLoad = a_LevelName;
		m_LoadingLevel = true;
		Application.LoadLevel("scBlankScene");
	}
	
	public void DisableLoadingGUI()
	{
		if ( m_LoadScreen != null )
		{
			m_LoadScreen.SetActiveRecursively( false );
		}
		if ( m_Spinner != null )
		{
			m_Spinner.SetActiveRecursively( false );
		}
		m_LevelToLoad = string.Empty;
		m_LoadingLevel = false;
	}
}
