using System;
using UnityEngine;

/// <summary>
/// Stays preserved throughout the game's lifetime.
/// 
/// There may be a way to pre-define this so that we don't have to even add this script to any other scripts.
/// Hm...
/// </summary>
public class PersistentScript : MonoBehaviour
{
	public static PersistentScript m_Instance;
	
	public static event Action OnLevelLoad;
	private static void OnLevelLoadEvent()
	{
		if(OnLevelLoad != null)
		{
			OnLevelLoad();
		}
	}

	private void Awake()
	{
		if(m_Instance == null)
		{
			m_Instance = this;
		}
		else if(m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// We just need to know that a level has been loaded. Don't really care about the index or name. Just lets us know that a level
	/// was loaded.
	/// </summary>
	/// <param name="levelIndex"></param>
	private void OnLevelWasLoaded (int levelIndex)
	{
		if(m_Instance == this)
		{
			OnLevelLoadEvent();
		}
	}
}
