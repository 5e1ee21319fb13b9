/*
 * Drives the tower-choice screen: builds a scrolling list of TowerSelection entries from the
 * inspector tower lists, fills the fixed row of TowerSelectIcon slots, and starts the chosen
 * level. Always-added towers are removed from the optional list and pre-selected into slots during
 * Awake. Filled slots are kept packed from index 0: selecting fills the first empty slot and
 * deselecting shifts later slots one place left. The next-button widgets are dimmed while no slot
 * is filled. The chosen towers are published through the static Towers array, either from the
 * slots in NextOnClick or from a save in PopulateSelectedTowersFromSaveGame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TowerSelectScreenManager : MonoBehaviour {

	public GameObject m_LevelSelectParent;
	public GameObject m_ItemSelectParent;
	public TowerSelection m_TowerSelectionPrefab;
	public UIGrid m_ScrollingGrid;
	public List<UnitTower> m_TowerTypesToShow;
	public UnitTower[] m_TowerTypesToAlwaysAdd;

	public TowerSelectIcon[] m_ChosenTowerIcons;

	public UIWidget[] m_NextWidgets;
	public Color m_FadeColor;
	/// <summary>
	/// Per-widget original colours, same indices as m_NextWidgets; null until Awake.
	/// </summary>
	Color[] m_OriginalColors;

	List<TowerSelection> m_TowerSelections = new List<TowerSelection>();

	public float m_TowerSelectionDuration = 2f;
	public float m_TowerDeselectionDuration = 1f;
	public float m_TowerSelectionChangeDuration = 1f;

	public AudioSource m_StartLevelSound;

	/// <summary>
	/// Static, so the choice outlives this screen's objects when the next scene loads.
	/// </summary>
	public static UnitTower[] Towers = null;

	void Awake()
	{
		// Walks backwards so RemoveAt does not skip entries; e.g. show [A,B,C] with always [B]
		// becomes [A,C].
		for (int i = m_TowerTypesToShow.Count - 1; i >= 0; i--)
		{
			bool foundMatch = false;
			
			foreach (UnitTower t in m_TowerTypesToAlwaysAdd)
			{
				if (t == m_TowerTypesToShow[i])
				{
					foundMatch = true;
					break;
				}
			}
			
			if (foundMatch)
			{
				m_TowerTypesToShow.RemoveAt(i);
			}
		}

		foreach (UnitTower t in m_TowerTypesToAlwaysAdd)
		{
			TowerSelection towerSelection = GetTowerSelectionInstance();
			m_TowerSelections.Add(towerSelection);
			
			towerSelection.SetupTowerSelection(t);
			// Pre-selects into the next free slot; this runs before the slot loop below, and
			// TowerSelected initialises the slot itself.
			TowerSelected(towerSelection);
		}
		
		foreach (UnitTower t in m_TowerTypesToShow)
		{
			TowerSelection towerSelection = GetTowerSelectionInstance();
			m_TowerSelections.Add(towerSelection);
			
			towerSelection.SetupTowerSelection(t);
		}
		
		for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
		{
			// Because the callback type is Action<int>, the int overload is bound, so a slot's
			// button deselects by index.
			m_ChosenTowerIcons[i].SetupCallback(i, TowerDeselected);
			// A no-op for slots already initialised by the pre-selection above.
			m_ChosenTowerIcons[i].Initialise();
		}

		m_OriginalColors = new Color[m_NextWidgets.Length];

		for (int i = 0; i < m_NextWidgets.Length; ++i)
		{
			if (m_NextWidgets[i] != null)
			{
				m_OriginalColors[i] = m_NextWidgets[i].color;
			}
		}
	}

	// Use this for initialization
	void Start () 
	{	
		// Start runs after Awake, so this dimming applies after any pre-selection made there.
		SetNextButtonActive(false);
	}

	void SetNextButtonActive( bool a_Active )
	{
		// Guards calls made before Awake has captured the colours.
		if (m_OriginalColors == null)
			return;

		for (int i = 0; i < m_NextWidgets.Length; i++)
		{
			if (m_NextWidgets[i] != null)
			{
				Color unfadedColor = m_OriginalColors[i];
				
				if (!a_Active)
				{
					// Component-wise multiply, e.g. white times (0.5,0.5,0.5,1) gives
					// (0.5,0.5,0.5,1).
					unfadedColor *= m_FadeColor;
				}
				
				m_NextWidgets[i].color = unfadedColor;
			}
		}
	}

	TowerSelection GetTowerSelectionInstance()
	{
		GameObject newObject = Instantiate(m_TowerSelectionPrefab.gameObject) as GameObject;
		// Assigning parent keeps the world scale, so local scale is reset to one under the grid.
		newObject.transform.parent = m_ScrollingGrid.transform;
		newObject.transform.localScale = Vector3.one;
		
		TowerSelection towerSelection = newObject.GetComponent<TowerSelection>();
		// Back-reference through which the entry's choose and cancel presses reach this manager.
		towerSelection.m_Manager = this;

		return towerSelection;
	}

	public void TowerSelected( TowerSelection tower )
	{
		SetNextButtonActive(true);

		for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
		{
			if (m_ChosenTowerIcons[i].IsEmpty)
			{
				TowerSelected(tower, i);
				return;
			}
		}

		// When every slot is full nothing changes, but the next widgets have already been
		// undimmed.
		Debug.LogWarning("No free tower selections remaining!");
	}

	public void TowerSelected( TowerSelection towerSelection, int chosenIndex )
	{
		m_ChosenTowerIcons[chosenIndex].Initialise();
		m_ChosenTowerIcons[chosenIndex].SelectTower(towerSelection);
	}

	public void TowerDeselected( TowerSelection a_SelectedTower )
	{
		for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
		{
			if (m_ChosenTowerIcons[i].SelectedTower == a_SelectedTower)
			{
				TowerDeselected(i);
				return;
			}
		}
		
		// Passing the selection as context lets the log entry point at it.
		Debug.LogWarning("Couldnt find a tower chosen for tower [" + a_SelectedTower + "].", a_SelectedTower);
	}

	void TowerDeselected( int chosenIndex )
	{
		if (!m_ChosenTowerIcons[chosenIndex].IsEmpty)
		{
			m_ChosenTowerIcons[chosenIndex].DeselectTower();

			// Shifts later slots left until the first empty one, e.g. [A,B,C,-] deselecting 0
			// becomes [B,C,-,-].
			for (int i = chosenIndex + 1; i < m_ChosenTowerIcons.Length; i++)
			{
				if (!m_ChosenTowerIcons[i].IsEmpty)
				{
					m_ChosenTowerIcons[i - 1].CopyValuesFrom(m_ChosenTowerIcons[i]);
					m_ChosenTowerIcons[i].ResetIcon();
				}
				else
				{
					break;
				}
			}

			// Checking slot 0 is enough because filled slots are kept packed from the start.
			if (m_ChosenTowerIcons[0].IsEmpty)
			{
				SetNextButtonActive(false);
			}
		}
		else
		{
			Debug.Log("The tower at index [" + chosenIndex + "] is already empty! The button should have been disabled...");
		}
	}

	void BackOnClick()
	{
		LevelSelectionPerfectIcons.m_CurrentNumFriendsInLevelSelect = 0;

		m_LevelSelectParent.SetActive(true);
		// Returns to level select by swapping which parent is active.
		gameObject.SetActive(false);
	}

	void NextOnClick()
	{
		List<UnitTower> chosenTowers = new List<UnitTower>();
		string debugString = string.Empty;

		for (int i = 0; i < m_ChosenTowerIcons.Length; i++)
		{
			if (!m_ChosenTowerIcons[i].IsEmpty)
			{
				// Towers are published in slot order.
				chosenTowers.Add(m_ChosenTowerIcons[i].SelectedTower.Tower);
				debugString += m_ChosenTowerIcons[i].SelectedTower.Tower.UnitName + ", ";
			}
		}

		if (chosenTowers.Count > 0)
		{
			Towers = chosenTowers.ToArray();
			
			if (Google.analytics != null)
			{
				Debug.LogWarning("!!123!! Hitting google analytics! Level Start for Scene [" + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]." + (LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy"));

				// Only sent when the analytics object exists; the level and difficulty form the
				// page name.
				Google.analytics.logPageView("/SiegecraftTD v1.0.3 SP " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + (LevelSelectScreenManager.m_IsLevelHard ? " Hard" : " Easy"));
				Google.analytics.logEvent("/SiegecraftTD v1.0.3", "Game", "Click", "SP Play Level " + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad, LevelSelectScreenManager.m_LevelToLoad.m_LevelID);
			}
			
			Debug.Log("You have pressed next! Selected towers = [" + debugString + "], going to load level [" + LevelSelectScreenManager.m_LevelToLoad.LevelName + "] in scene [" + LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad + "]...");

			LoadingScreen.ShowGenericLoadingScreen();

			TimingLogger.StartClock("WaitToLoad");
			
			scrAudioSequencer.Instance.PlaySpecialSound(0, AudioHelper.SFXVolume);
			scrAudioSequencer.Instance.Stop();

			// AboutToLoadIntoBlank is handed over as a callback for the delayed load.
			JALVIBEXApplication.LoadLevelThroughBlankDelayed(LevelSelectScreenManager.m_LevelToLoad.m_SceneToLoad, 0.2f, AboutToLoadIntoBlank);
		}
		else
		{
			Debug.LogWarning("Trying to continue without selecting any towers!");
			// Subscribes HidePopup so the OK button closes the warning.
			PopupMessageManager.OKButtonPressed += PopupMessageManager.HidePopup;
			PopupMessageManager.ShowPopup(I18nManager.GetTranslatedString("NeedOneTower"), true, true, true, true);
		}
	}

	void AboutToLoadIntoBlank()
	{
		if (scrAudioSequencer.Instance != null)
		{
			scrAudioSequencer.Instance.Stop();
			// Fades are switched off before the level music starts.
			scrAudioSequencer.Instance.mm.fadeInAudio = false;
			scrAudioSequencer.Instance.mm.fadeOutAudio = false;
			scrAudioSequencer.Instance.PlayLevelMusic();
		}

		TimingLogger.StopClock("FinishedWaiting");
		TimingLogger.StartClock("LoadingGameLevel");
	}

	public void PopulateSelectedTowersFromSaveGame( SiegecraftTDGameSave a_SavedGame )
	{
		List<UnitTower> chosenTowers = new List<UnitTower>();

		for (int i = 0; i < a_SavedGame.m_SelectedTowersForLevel.Length; i++)
		{
			SiegecraftTowerType towerType = a_SavedGame.m_SelectedTowersForLevel[i];

			// The first tower whose type matches is taken, from the shown list before the
			// always-added list; saved types with no match are skipped, so the result can be
			// shorter than the save array.
			foreach(UnitTower t in m_TowerTypesToShow.Concat(m_TowerTypesToAlwaysAdd))
			{
				if (t.m_SiegecraftTowerType == towerType)
				{
					chosenTowers.Add(t);
					break;
				}
			}
		}

		if (chosenTowers.Count > 0)
		{
			Debug.Log("Successfully loaded up [" + chosenTowers.Count + "] towers from saved game!");
			Towers = chosenTowers.ToArray();
		}
		else
		{
			Debug.LogError("ERror loading selected towers - found none from saved game of array size [" + a_SavedGame.m_SelectedTowersForLevel.Length + "].");
			// Falls back to an empty array rather than null.
			Towers = new UnitTower[0];
		}
	}

	public void RefreshTowerSelectionList()
	{
		// Each removal shifts the next tower into slot 0, so this empties every slot and stops
		// once slot 0 is empty.
		while(!m_ChosenTowerIcons[0].IsEmpty)
		{
			TowerDeselected(0);
		}

		foreach(TowerSelection t in m_TowerSelections)
		{
			// Re-applies each entry's lock state.
			t.Refresh();
		}
	}
}
