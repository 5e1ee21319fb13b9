/*
 * Collects end-of-game statistics by listening to static game events: creeps killed and scored,
 * towers built, destroyed and upgraded, resources gained and spent per id, and whether the game
 * was won. One instance, chosen in Awake, owns the subscriptions and drops them when it is
 * destroyed. Tower events that arrive while Time.timeScale is 0 are held back, and coroutines add
 * build and upgrade counts once the game resumes. Two private dictionaries keyed by tower let the
 * build, destroy and resume paths see each other, so a tower built and destroyed during the same
 * pause is counted in neither list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatTracker : MonoBehaviour
{
	
	/// <summary>
	/// Set by the first instance's Awake and cleared in its OnDestroy. Any later instance destroys
	/// its own GameObject without subscribing, so each event is recorded once.
	/// </summary>
	public static StatTracker m_Instance;
	
	public bool m_GameOver;
	public bool m_GameWon;

    public int m_NumTowerUpgrades;

	public List<UnitCreep> m_UnitsKilled = new List<UnitCreep>();
	public List<UnitCreep> m_UnitsScored = new List<UnitCreep>();

	/// <summary>
	/// Walls are always left out of the destroyed list, and left out of the built list only while
	/// async game data is present.
	/// </summary>
	public List<UnitTower> m_TowersBuilt = new List<UnitTower>();
	public List<UnitTower> m_TowersDestroyed = new List<UnitTower>();
	
	/// <summary>
	/// Running totals per resource id. An id that was never reported has no entry and reads back as
	/// 0.
	/// </summary>
	public Dictionary<int, int> m_ResourcesGained = new Dictionary<int, int>();
	public Dictionary<int, int> m_ResourcesSpent = new Dictionary<int, int>();

    /// <summary>
    /// A true entry marks a build or destroy event that arrived while Time.timeScale was 0. The
    /// resume coroutines remove destroy marks, and OnTowerDestroyed removes build marks.
    /// </summary>
    Dictionary<UnitTower, bool> m_TowerBuiltWhilePaused = new Dictionary<UnitTower,bool>();
    Dictionary<UnitTower, bool> m_TowerDestroyedWhilePaused = new Dictionary<UnitTower,bool>();

	void Awake()
	{
		if ( m_Instance == null )
		{
			m_Instance = this;
			RegisterEvents();
		}
		else
		{
			GameObject.Destroy( gameObject );
		}
	}
	void OnDestroy()
	{
		if ( m_Instance == this )
		{
			m_Instance = null;
			UnregisterEvents();
		}
	}

	/// <summary>
	/// Paired with UnregisterEvents in OnDestroy. The events are static, so without that call they
	/// would keep a reference to a destroyed tracker.
	/// </summary>
	void RegisterEvents()
	{
		GameControl.onGameOverE +=      OnGameOver;
		Unit.onDeadE +=                 OnUnitCreepDied;
		UnitCreep.onScoreE +=           OnUnitCreepScored;
		UnitTower.onDestroyE +=         OnTowerDestroyed;
		UnitTower.onBuildCompleteE +=   OnTowerBuildComplete;
		
		GameControl.onResourcesGainedE += OnResourcesGained;
		GameControl.onResourcesSpentE +=  OnResourcesSpent;
	}
	void UnregisterEvents()
	{
		GameControl.onGameOverE -=      OnGameOver;
		Unit.onDeadE -=                 OnUnitCreepDied;
		UnitCreep.onScoreE -=           OnUnitCreepScored;
		UnitTower.onDestroyE -=         OnTowerDestroyed;
		UnitTower.onBuildCompleteE -=   OnTowerBuildComplete;
		
		GameControl.onResourcesGainedE -= OnResourcesGained;
		GameControl.onResourcesSpentE -=  OnResourcesSpent;
	}

	void OnGameOver( bool gameWon )
	{
		m_GameOver = true;
		m_GameWon = gameWon;
	}

	void OnUnitCreepDied( UnitCreep unitCreep )
	{
        m_UnitsKilled.Add(unitCreep);
	}

	void OnUnitCreepScored( UnitCreep unitCreep )
	{
        m_UnitsScored.Add(unitCreep);
	}

	void OnTowerDestroyed( UnitTower unitTower )
	{
        if( unitTower.m_SiegecraftTowerType != SiegecraftTowerType.Wall )
		{
		    if ( Time.timeScale == 0 )
		    {
		    	// This mark makes a waiting resume coroutine for the same tower stop and skip its
		    	// count.
		    	m_TowerDestroyedWhilePaused[ unitTower ] = true;
		    }
		
		    // A build held back by a pause has not been counted yet, so its destroy is not counted
		    // either. For example, a tower built and destroyed in one pause leaves both lists
		    // unchanged.
		    if ( GetIsTowerBuiltWhilePaused( unitTower ) == false )
			   m_TowersDestroyed.Add( unitTower );
		
		    if ( unitTower != null && m_TowerBuiltWhilePaused.ContainsKey( unitTower ) )
		    {
		    	m_TowerBuiltWhilePaused.Remove(unitTower);
		    }      
		}	     
	}
	
	void OnTowerBuildComplete( UnitTower unitTower, bool isUpgrade )
	{
        if( GameLevelAsyncManager.m_AsyncGameData != null && 
            unitTower != null && unitTower.m_SiegecraftTowerType == SiegecraftTowerType.Wall )
        {
            return;
        }

        if ( isUpgrade )
        {
            // Async upgrades and async tower builds are not counted.
            if( unitTower != null && unitTower.m_UpgradingForAsync )
            {
                return;
            }

		    if ( Time.timeScale == 0 )
		    {
			    StartCoroutine(AddTowerUpgradedAfterGameResumes(unitTower));
		    }
		    else
		    {
			    m_NumTowerUpgrades++;
		    }
        }
		else
		{
            if (unitTower != null && unitTower.m_TowerIsAsync)
            {
                return;
            }

		    if ( Time.timeScale == 0 )
		    {
			    // Set before the coroutine starts so that OnTowerDestroyed can tell this build has
			    // not been counted yet.
			    m_TowerBuiltWhilePaused[ unitTower ] = true;
			    StartCoroutine(AddTowerBuiltAfterGameResumes(unitTower));
		    }
		    else
		    {
			    m_TowersBuilt.Add( unitTower );
		    }
		}	
	}

	/// <summary>
	/// Yields null each frame, which keeps running while Time.timeScale is 0. It waits until the
	/// tower is marked destroyed, its GameObject is gone, or time runs again, and adds the tower
	/// only if it survived.
	/// </summary>
	IEnumerator AddTowerBuiltAfterGameResumes(UnitTower a_UnitTower)
	{
		if ( a_UnitTower != null )
		{
			GameObject towerGO = a_UnitTower.gameObject;
			bool towerDestroyed = GetIsTowerDestroyedWhilePaused(a_UnitTower);
			while ( towerDestroyed == false &&
				  ( towerGO != null && Time.timeScale == 0 ) )
			{
				yield return null;
				towerDestroyed = GetIsTowerDestroyedWhilePaused(a_UnitTower);
			}
			
			if ( towerGO != null && towerDestroyed == false )
			{
				m_TowersBuilt.Add( a_UnitTower );
			}
			
			//If the tower is destroyed while we're paused, it will cause the onbuildcomplete to fire twice
			yield return null;
			yield return null;
			
			if( m_TowerDestroyedWhilePaused.ContainsKey( a_UnitTower ) )
			{
				m_TowerDestroyedWhilePaused.Remove(a_UnitTower);
			}			
		}
	}
	
	/// <summary>
	/// Uses the same wait as AddTowerBuiltAfterGameResumes, but ends by counting an upgrade instead
	/// of adding a list entry.
	/// </summary>
	IEnumerator AddTowerUpgradedAfterGameResumes(UnitTower a_UnitTower)
	{
		if ( a_UnitTower != null )
		{
			GameObject towerGO = a_UnitTower.gameObject;
			bool towerDestroyed = GetIsTowerDestroyedWhilePaused(a_UnitTower);
			while ( towerDestroyed == false &&
				  ( towerGO != null && Time.timeScale == 0 ) )
			{
				yield return null;
				towerDestroyed = GetIsTowerDestroyedWhilePaused(a_UnitTower);
			}
			
			if ( towerGO != null && towerDestroyed == false )
			{
				m_NumTowerUpgrades++;
			}
			
			//If the tower is destroyed while we're paused, it will cause the onbuildcomplete to fire twice
			yield return null;
			yield return null;
			
			if( m_TowerDestroyedWhilePaused.ContainsKey( a_UnitTower ) )
			{
				m_TowerDestroyedWhilePaused.Remove(a_UnitTower);
			}			
		}
	}

	void OnResourcesGained( int id, int amountGained )
	{
		AddToDictionary( m_ResourcesGained, id, amountGained );
	}
	
	void OnResourcesSpent( int id, int amountSpent )
	{
		AddToDictionary( m_ResourcesSpent, id, amountSpent );
	}

	void AddToDictionary( Dictionary<int, int> dict, int id, int amountToAdd )
	{
		if ( dict.ContainsKey( id ) )
		{
			dict[ id ] += amountToAdd;
		}
		else
		{
			dict[ id ] = amountToAdd;
		}
	}
	int GetFromDictionary( Dictionary<int, int> dict, int id )
	{
		if ( dict.ContainsKey( id ) )
		{
			return dict[ id ];
		}
		else
		{
			return 0;
		}
	}
	
	public int GetResourcesGained( int id )
	{
		return GetFromDictionary( m_ResourcesGained, id );
	}
	
	public int GetResourcesSpent( int id )
	{
		return GetFromDictionary( m_ResourcesSpent, id );
	}

	private bool GetIsTowerBuiltWhilePaused( UnitTower a_UnitTower )
	{
	    if ( a_UnitTower != null && m_TowerBuiltWhilePaused.ContainsKey( a_UnitTower ) )
		{
			return m_TowerBuiltWhilePaused[ a_UnitTower ];
		}
		else
		{
			return false;
		}
	}
	
	private bool GetIsTowerDestroyedWhilePaused( UnitTower a_UnitTower )
	{
		if ( a_UnitTower != null && m_TowerDestroyedWhilePaused.ContainsKey( a_UnitTower ) )
		{
			return m_TowerDestroyedWhilePaused[ a_UnitTower ];
		}
		else
		{
			return false;
		}
	}
}
