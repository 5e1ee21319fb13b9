/*
 * Builds the tower picker list under a scrolling grid, fills a fixed row of chosen-tower slots,
 * and hands the final picks to the async manager through the static Towers array. Awake first
 * strips always-added types from the show list. It then creates an entry for each always-added
 * type and drops it straight into a slot, and creates entries for the remaining types. Selecting
 * an entry fills the first empty slot. Deselecting clears a slot and shifts the later filled slots
 * down one, so filled slots stay packed from index 0. The next widgets are tinted by m_FadeColor
 * whenever slot 0 is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AsyncTowerSelectScreenManager : MonoBehaviour
{
	/// <summary>
	/// Written by NextOnClick or PopulateSelectedTowersFromAsyncData; being static, it persists
	/// independently of any instance of this screen.
	/// </summary>
	public static UnitTower[] Towers = null;
	
	public GameLevelAsyncManager m_AsyncManager = null;
	
	public TowerSelection m_TowerSelectionPrefab = null;
	public TowerSelectionAsyncRandom m_TowerSelectionAsyncRandomPrefab = null;
	
	public UIGrid m_ScrollingGrid = null;

	/// <summary>
	/// Every entry instantiated in Awake, kept in creation order.
	/// </summary>
	private List<TowerSelection> m_TowerSelections = new List<TowerSelection>();

	// Tower types to show in the selection
	public List<UnitTower> m_TowerTypesToShow;
	/// <summary>
	/// Types that start already chosen; Awake removes them from m_TowerTypesToShow so they are not
	/// listed twice.
	/// </summary>
	public UnitTower[] m_TowerTypesToAlwaysAdd;
	
	// All the tower selected that should be added, per index
	public TowerSelectIcon[] m_ChosenTowerIcons;
	
	/// <summary>
	/// Widgets tinted by SetNextButtonActive; null entries are skipped both when caching colors and
	/// when tinting.
	/// </summary>
	public UIWidget[] m_NextWidgets;
	
	public Color m_FadeColor;
	
	/// <summary>
	/// Parallel to m_NextWidgets by index, so each tint is computed from the untinted original and
	/// repeated fades do not compound.
	/// </summary>
	private Color[] m_OriginalColors;	
	
	public float m_TowerSelectionDuration = 2f;
	public float m_TowerDeselectionDuration = 1f;
	public float m_TowerSelectionChangeDuration = 1f;

	protected void Awake()
	{
		// Running counter used as a name prefix for each instantiated entry, incremented once per
		// entry.
		int towerIndex = 10;
		
		// Call this after the available towers have been initialized.
		for ( int i = m_TowerTypesToShow.Count - 1; i >= 0; i-- )
		{
			// The loop runs backwards so RemoveAt(i) only shifts entries that have already been
			// checked.
			bool foundMatch = false;
			
			foreach ( UnitTower t in m_TowerTypesToAlwaysAdd )
			{
				if ( t == m_TowerTypesToShow[i] )
				{
					foundMatch = true;
					break;
				}
			}
			
			if ( foundMatch )
				m_TowerTypesToShow.RemoveAt( i );
		}
		
		bool asyncSelectionAllowAll = true;
		if (asyncSelectionAllowAll == false && m_TowerSelectionAsyncRandomPrefab != null )
		{
			TowerSelectionAsyncRandom random = GetTowerSelectionAsyncRandomInstance( towerIndex++ );
			m_TowerSelections.Add( random );
			
			random.SetupAsyncRandomTowerSelection();
		}
		
		foreach ( UnitTower t in m_TowerTypesToAlwaysAdd )
		{
			TowerSelection selection = GetTowerSelectionInstance( towerIndex++ );
			m_TowerSelections.Add( selection );
			
			// Each always-added type goes into the next empty slot right away; if there are more
			// such types than slots, the extras log a warning and stay unplaced.
			selection.SetupTowerSelection( t, true );

			TowerSelected( selection );		
		}
							
		foreach ( UnitTower t in m_TowerTypesToShow )
		{
			TowerSelection selection = GetTowerSelectionInstance( towerIndex++ );
			m_TowerSelections.Add( selection );			
			
			selection.SetupTowerSelection( t, true );
		}
		
		for ( int i = 0; i < m_ChosenTowerIcons.Length; i++ )
		{
			// Hands each slot its index and the TowerDeselected callback.
			m_ChosenTowerIcons[i].SetupCallback( i, TowerDeselected );
			m_ChosenTowerIcons[i].Initialise();
		}
		
		// Cache the component original colours so when we fade we'll be able to blend them.
		m_OriginalColors = new Color[m_NextWidgets.Length];
		for ( int i = 0; i < m_NextWidgets.Length; i++ )
		{
			if ( m_NextWidgets[i] != null )
				m_OriginalColors[i] = m_NextWidgets[i].color;
		}
	}
	
	/// <summary>
	/// Runs after Awake, so the next widgets start faded even if Awake already placed always-added
	/// towers.
	/// </summary>
	protected void Start()
	{
		// If there were no previous selections, fade out the next buttons.
		SetNextButtonActive( false );
	}
	
	/// <summary>
	/// Active restores the cached color; inactive multiplies it componentwise by m_FadeColor. For
	/// example, an original of (1,1,1,1) times a fade of (0.5,0.5,0.5,0.5) gives (0.5,0.5,0.5,0.5).
	/// </summary>
	private void SetNextButtonActive( bool a_Active )
	{
		if ( m_OriginalColors == null )
			return;
		
		for ( int i = 0; i < m_NextWidgets.Length; i++ )
		{
			if ( m_NextWidgets[i] != null )
			{
				Color color = m_OriginalColors[i];
				if ( !a_Active )
					color *= m_FadeColor;
				
				m_NextWidgets[i].color = color;
			}
		}
	}
	
	/// <summary>
	/// Parents the new entry under the grid, zeroes its local z and resets its local scale to one,
	/// since reparenting keeps world scale. It then points the entry back at this manager.
	/// </summary>
	private TowerSelection GetTowerSelectionInstance( int a_Index )
	{
		GameObject instance = Instantiate( m_TowerSelectionPrefab.gameObject ) as GameObject;
		instance.name = a_Index + "_" + instance.name;
		instance.transform.parent = m_ScrollingGrid.transform;
		
		Vector3 localPosition = instance.transform.localPosition;
		localPosition.z = 0f;
		instance.transform.localPosition = localPosition;
		
		instance.transform.localScale = Vector3.one;
		
		TowerSelection towerSelection = instance.GetComponent<TowerSelection>();
		towerSelection.m_AsyncManager = this;
		
		return towerSelection;
	}
	
	/// <summary>
	/// Same steps as GetTowerSelectionInstance, using the random-entry prefab.
	/// </summary>
	private TowerSelectionAsyncRandom GetTowerSelectionAsyncRandomInstance( int a_Index )
	{
		GameObject instance = Instantiate( m_TowerSelectionAsyncRandomPrefab.gameObject ) as GameObject;
		instance.name = a_Index + "_" + instance.name;
		instance.transform.parent = m_ScrollingGrid.transform;
		
		Vector3 localPosition = instance.transform.localPosition;
		localPosition.z = 0f;
		instance.transform.localPosition = localPosition;
		
		instance.transform.localScale = Vector3.one;
			
		TowerSelectionAsyncRandom towerSelectionRnd = instance.GetComponent<TowerSelectionAsyncRandom>();
		towerSelectionRnd.m_AsyncManager = this;
		
		return towerSelectionRnd;
	}
	
	/// <summary>
	/// Scans from slot 0 for the first empty slot; because deselection keeps slots packed, this
	/// appends after the last pick. When all slots are full it only logs a warning, yet the next
	/// widgets have already been activated.
	/// </summary>
	public void TowerSelected( TowerSelection tower )
	{	
		SetNextButtonActive( true );

		// Only once, find and use the next free slot
		for ( int i = 0; i < m_ChosenTowerIcons.Length; i++ )
		{
			if ( m_ChosenTowerIcons[i].IsEmpty )
			{
				TowerSelected( tower, i );
				
				// Get out
				return;
			}
		}
		
		Debug.LogWarning( "No free tower selections remaining!" );
	}
	
	/// <summary>
	/// Places the entry into the given slot without checking whether that slot is empty.
	/// </summary>
	public void TowerSelected( TowerSelection towerSelection, int chosenIndex )
	{
		m_ChosenTowerIcons[chosenIndex].Initialise();
		m_ChosenTowerIcons[chosenIndex].SelectTower( towerSelection, 0.75f );
	}
	
	/// <summary>
	/// Matches the slot by entry reference; only the first matching slot is cleared.
	/// </summary>
	public void TowerDeselected( TowerSelection a_SelectedTower )
	{
		for ( int i = 0; i < m_ChosenTowerIcons.Length; i++ )
		{
			if ( m_ChosenTowerIcons[i].SelectedTower == a_SelectedTower )
			{
				TowerDeselected( i );
				
				// Get out
				return;
			}
		}
		
		Debug.LogWarning( "Couldnt find a tower chosen for tower [" + a_SelectedTower + "].", a_SelectedTower );
	}
	
	/// <summary>
	/// Clears one slot and shifts each following filled slot down until the first empty one. The
	/// next widgets fade only once slot 0 is empty, that is, once no picks remain.
	/// </summary>
	private void TowerDeselected( int chosenIndex )
	{
		if ( !m_ChosenTowerIcons[chosenIndex].IsEmpty )
		{
			m_ChosenTowerIcons[chosenIndex].DeselectTower();
			
			// Move all the subsequent chosen towers down
			for ( int i = chosenIndex + 1; i < m_ChosenTowerIcons.Length; i++ )
			{
				if ( !m_ChosenTowerIcons[i].IsEmpty )
				{
					// For example, with slots [A,B,C,empty], clearing index 0 copies B into 0 and
					// C into 1, resets slot 2, then stops at slot 3.
					m_ChosenTowerIcons[i - 1].CopyValuesFrom( m_ChosenTowerIcons[i] );
					m_ChosenTowerIcons[i].ResetIcon();
				}
				else
					break;
			}
			
			if ( m_ChosenTowerIcons[0].IsEmpty )
				SetNextButtonActive( false );
		}
		else
		{
			Debug.Log( "The tower at index [" + chosenIndex + "] is already empty! The button should have been disabled..." );
		}
	}

	/// <summary>
	/// Hides this screen, then cancels with the manager; the current picks stay in the slots.
	/// </summary>
	private void BackOnClick()
	{
		// Deactivate the object and return to the async manager.
		gameObject.SetActive( false );
		m_AsyncManager.CancelChoosingTowersForZone();
	}
	
	/// <summary>
	/// Collects picks in slot order; a random entry contributes its RandomTower rather than its
	/// Tower, and null results are skipped.
	/// </summary>
	private void NextOnClick()
	{
		List<UnitTower> chosenTowers = new List<UnitTower>();
		string towerString = string.Empty;
		
		for ( int i = 0; i < m_ChosenTowerIcons.Length; i++ )
		{
			if ( !m_ChosenTowerIcons[i].IsEmpty )
			{
				TowerSelection towerSelection = m_ChosenTowerIcons[i].SelectedTower;
				
				// Test if this is a random selection that overrides the tower type based on a local seed.
				UnitTower chosenTower = towerSelection.Tower;
				if ( towerSelection is TowerSelectionAsyncRandom )
				{
					chosenTower = ( towerSelection as TowerSelectionAsyncRandom ).RandomTower;
				}
				
				if ( chosenTower != null )
				{
					chosenTowers.Add( chosenTower );
					towerString += chosenTower.UnitName + ", ";
				}
			}
		}
		
		// Towers is replaced and the manager notified only when at least one tower was collected;
		// otherwise Towers keeps its previous value.
		if ( chosenTowers.Count > 0 )
		{
			Towers = chosenTowers.ToArray();
			Debug.Log( "You have pressed next! Selected towers = [" + towerString + "]..." );
			
			m_AsyncManager.TowersChosenForZone();
		}
		else
		{
			Debug.LogWarning( "Trying to continue without selecting any towers!" );
		}
	}
	
	/// <summary>
	/// Each clear of slot 0 shifts the rest down, so the loop ends once every packed slot is empty;
	/// at least one slot must exist.
	/// </summary>
	public void ClearCurrentSelection()
	{
		while ( !m_ChosenTowerIcons[0].IsEmpty )
		{
			TowerDeselected( 0 );
		}
	}
	
	/// <summary>
	/// Maps saved type values to towers in m_TowerTypesToShow and m_TowerTypesToAlwaysAdd, keeping
	/// input order and duplicates. Unmatched types are logged and dropped. Only Towers is set; the
	/// slots are not touched.
	/// </summary>
	public void PopulateSelectedTowersFromAsyncData( SiegecraftTowerType[] a_SelectedTowerTypes )
	{
		List<UnitTower> chosenTowers = new List<UnitTower>();
		
		for ( int i = 0; i < a_SelectedTowerTypes.Length; i++ )
		{
			bool foundMatch = false;
			foreach ( UnitTower t in m_TowerTypesToShow.Concat( m_TowerTypesToAlwaysAdd ) )
			{
				if ( t.m_SiegecraftTowerType == a_SelectedTowerTypes[i] )
				{
					chosenTowers.Add( t );
					foundMatch = true;
					break;
				}
			}
			
			if ( !foundMatch )
			{
				Debug.LogError( "Could not find tower of type [" + a_SelectedTowerTypes[i] + "]." );
			}
		}
		
		Towers = chosenTowers.ToArray();
	}
}
