/*
 * One entry in the tower list: it shows a tower's name, description, cost, sprites and a packed
 * row of ability icons, and forwards choose and cancel presses to whichever manager reference is
 * set. Awake records each fade widget's colour and a darkened copy, so selection can dim the entry
 * and deselection can restore it. SetupTowerSelection must be given a tower before labels and
 * icons mean anything, and Refresh then sets the buttons by lock state. Subclasses hook in through
 * Initialise, the virtual Tower property and the three SetTower callbacks.
 */
using UnityEngine;

public class TowerSelection : MonoBehaviour {

	private UnitTower m_UnitTower;

	public AsyncTowerSelectScreenManager m_AsyncManager;
	public TowerSelectScreenManager m_Manager;
	public UILabel m_TowerNameLabel;
	public UILabel m_TowerDescriptionLabel;
	public UILabel m_TowerCostLabel;
	public UISprite m_TowerIconSprite;
	public UISprite m_TowerModelSprite;
	public GameObject m_TowerLockedSpriteParent;
	public UIWidget[] m_AllWidgetsToFade;
	protected Color[] m_OriginalColours;
	protected Color[] m_FadedColours;
	public Color m_FadeColourAmount = Color.gray;
	public GameObject m_ChooseButtonParent;
	public GameObject m_CancelButtonParent;
	public GameObject m_LockedButtonParent;

	public GameObject m_IconParentBuff;
	public GameObject m_IconParentGround;
	public GameObject m_IconParentAir;
	public GameObject m_IconParentSlow;
	public GameObject m_IconParentStun;
	public GameObject m_IconParentSplash;
	public GameObject m_IconParentAoE;

	public Transform[] m_IconPositions;

	/// <summary>
	/// When set, IsLocked is false whatever the unlock progress.
	/// </summary>
	private bool m_ForceUnlocked = false;
	
	private bool IsLocked
	{
		get
		{
			if (m_ForceUnlocked)
			{
				return false;
			}

			if (m_UnitTower != null)
			{
				return !ExperienceManager.IsTowerTypeUnlocked(m_UnitTower.m_SiegecraftTowerType);
			}
			
			// An entry with no tower counts as unlocked.
			return false;
		}
	}
	
	public virtual UnitTower Tower
	{
		get
		{
			return m_UnitTower;
		}
	}

	// Use this for initialization
	void Awake () 
	{
		// Parallel to m_AllWidgetsToFade by index; null widgets leave default entries that
		// SetAllColors skips.
		m_OriginalColours = new Color[m_AllWidgetsToFade.Length];
		m_FadedColours = new Color[m_AllWidgetsToFade.Length];

		for (int i = 0; i < m_AllWidgetsToFade.Length; i++)
		{
			if (m_AllWidgetsToFade[i] == null)
			{
				continue;
			}

			m_OriginalColours[i] = m_AllWidgetsToFade[i].color;
			// e.g. white times the default gray gives a mid-gray.
			m_FadedColours[i] = m_OriginalColours[i] * m_FadeColourAmount;
		}

		ShowChooseCancelButton(true);
		
		// Called last so an override already sees the colour arrays filled.
		Initialise();
	}

	void OnEnable()
	{
		// Refreshes labels on every activation; does nothing before a tower is set.
		UpdateTowerNameAndDescription();
	}

	protected virtual void Initialise () 
	{	
		
	}

	void ShowChooseCancelButton( bool a_ShowChoose )
	{
		m_ChooseButtonParent.SetActive(a_ShowChoose);
		m_CancelButtonParent.SetActive(!a_ShowChoose);
		// The locked button is always hidden here; Refresh shows it again when locked.
		m_LockedButtonParent.SetActive(false);
	}

	public void SetupTowerSelection(UnitTower unitTower, bool a_ForceUnlocked = false)
	{
		m_UnitTower = unitTower;

		m_ForceUnlocked = a_ForceUnlocked;

		// The private overload reads m_UnitTower's stats directly, so a tower must be supplied.
		SetupTowerSelection();
	}

	void UpdateTowerNameAndDescription()
	{
		if (m_UnitTower != null)
		{
			m_TowerNameLabel.text = m_UnitTower.UnitName;
			m_TowerDescriptionLabel.text = m_UnitTower.Description;
		}
	}

	void SetupTowerSelection()
	{
		UpdateTowerNameAndDescription();

		int cost = 0, costGold = 0;
		
		// e.g. costs {150, 20} gives the label "150G"; a null or empty array gives "0G".
		if (m_UnitTower.baseStat.costs != null && m_UnitTower.baseStat.costs.Length > 0)
		{
			cost = m_UnitTower.baseStat.costs[0];
		}
		
		if (m_UnitTower.baseStat.costs != null && m_UnitTower.baseStat.costs.Length > 1)
		{
			costGold = m_UnitTower.baseStat.costs[1];
		}

		m_TowerCostLabel.text = cost + "G";
		m_TowerIconSprite.spriteName = m_UnitTower.m_IconImageName;
		m_TowerModelSprite.spriteName = m_UnitTower.m_ModelIconImageName;
		// Resizes the sprite to its native size after the sprite name changes.
		m_TowerModelSprite.MakePixelPerfect();
		
		// Each ShowIcon returns the next free position, so shown icons pack left; e.g. a hybrid
		// tower with slow takes positions 0, 1 and 2 for Ground, Air and Slow.
		int iconIndex = 0;

		iconIndex = ShowIcon(m_IconParentBuff, iconIndex, m_UnitTower.type == _TowerType.SupportTower);
		iconIndex = ShowIcon(m_IconParentGround, iconIndex, m_UnitTower.type != _TowerType.SupportTower && (m_UnitTower.targetMode == _TargetMode.Ground || m_UnitTower.targetMode == _TargetMode.Hybrid));
		iconIndex = ShowIcon(m_IconParentAir, iconIndex, m_UnitTower.type != _TowerType.SupportTower && (m_UnitTower.targetMode == _TargetMode.Air || m_UnitTower.targetMode == _TargetMode.Hybrid));
		iconIndex = ShowIcon(m_IconParentSlow, iconIndex, m_UnitTower.type != _TowerType.SupportTower && m_UnitTower.baseStat.slow.slowFactor > 0);
		iconIndex = ShowIcon(m_IconParentStun, iconIndex, m_UnitTower.type != _TowerType.SupportTower && m_UnitTower.baseStat.stunDuration > 0);
		iconIndex = ShowIcon(m_IconParentSplash, iconIndex, m_UnitTower.type != _TowerType.SupportTower && m_UnitTower.baseStat.aoeRadius > 0);
		// Support towers show only Buff and this icon; the other icons exclude them.
		iconIndex = ShowIcon(m_IconParentAoE, iconIndex, m_UnitTower.type == _TowerType.AOETower ||
		                                      m_UnitTower.type == _TowerType.DirectionalAOETower ||
		                                      m_UnitTower.type == _TowerType.StraightLineDirectionalAOETower ||
		                                      m_UnitTower.type == _TowerType.SupportTower);
		
		Refresh();
	}
	
	int ShowIcon( GameObject a_Icon, int a_Index, bool a_DoShow )
	{
		// An icon that applies but has no position left is hidden, and the index is not advanced.
		if (a_DoShow && m_IconPositions.Length > a_Index)
		{
			Transform t = m_IconPositions[a_Index];
			
			a_Icon.SetActive(true);
			
			a_Icon.transform.localPosition = t.localPosition;
			
			return a_Index + 1;
		}
		else
		{
			a_Icon.SetActive(false);
		}
		
		return a_Index;
	}

	public void TowerSelected()
	{
		// Presses on a locked entry are ignored.
		if (!IsLocked)
		{
			if (m_Manager != null)
			{
				m_Manager.TowerSelected(this);
			}

			if (m_AsyncManager != null)
			{
				m_AsyncManager.TowerSelected(this);
			}
		}
	}

	protected void TowerDeselected()
	{
		// Unlike TowerSelected, this does not check the lock state; both managers are told if both
		// are set.
		if (m_Manager != null)
		{
			m_Manager.TowerDeselected(this);
		}

		if (m_AsyncManager != null)
		{
			m_AsyncManager.TowerDeselected(this);
		}
	}

	protected void SetColorDisabled()
	{
		SetAllColors(m_AllWidgetsToFade, m_FadedColours);
	}

	protected void SetColorEnabled()
	{			
		SetAllColors(m_AllWidgetsToFade, m_OriginalColours);
	}

	protected void SetAllColors ( UIWidget[] a_Widgets, Color[] a_Colors )
	{
		// Arrays built in Awake always match in length.
		if (a_Widgets == null || a_Colors == null || a_Widgets.Length != a_Colors.Length)
		{
			Debug.LogError("Cant set all colors as widgets or colours are null or different length! Widgets = [" + a_Widgets + "], colors = [" + a_Colors + "].");
			return;
		}

		for (int i = 0; i < a_Widgets.Length; i++)
		{
			if (a_Widgets[i] == null)
			{
				continue;
			}

			a_Widgets[i].color = a_Colors[i];
		}
	}

	public virtual void SetTowerSelected( TowerSelectIcon a_SelectIcon )
	{
		// Dims the entry and swaps the choose button for the cancel button.
		SetColorDisabled();
		ShowChooseCancelButton(false);
	}

	public virtual void SetTowerDeselected()
	{
		SetColorEnabled();
		ShowChooseCancelButton(true);
	}

	public virtual void SetTowerMoved( TowerSelectIcon a_SelectIcon )
	{

	}

	public void Refresh()
	{
		if (IsLocked)
		{
			// Locked entries show the lock overlay and locked button in place of choose.
			m_TowerLockedSpriteParent.SetActive(true);
			m_ChooseButtonParent.SetActive(false);
			m_LockedButtonParent.SetActive(true);
		}
		else
		{
			m_TowerLockedSpriteParent.SetActive(false);
			m_ChooseButtonParent.SetActive(true);
			m_LockedButtonParent.SetActive(false);
		}
	}
}
