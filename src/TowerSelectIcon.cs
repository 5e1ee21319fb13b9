/*
 * One slot in the row of chosen towers, showing a tower's icon and cost and a button that reports
 * its slot index through a callback. SelectTower fills the slot and tells the TowerSelection it
 * was picked, DeselectTower tells it to revert and then empties the slot, and CopyValuesFrom takes
 * over another slot's contents when slots shift. Initialise must run before SelectTower or
 * CopyValuesFrom, since it records the icon scale they restore.
 */
using UnityEngine;
using System;

public class TowerSelectIcon : MonoBehaviour {

	/// <summary>
	/// Null means the slot is empty; ResetIcon sets it back to null.
	/// </summary>
	TowerSelection m_TowerSelection;

	public TowerSelection SelectedTower
	{
		get
		{
			return m_TowerSelection;
		}
		set
		{
			m_TowerSelection = value;
		}
	}

	public bool IsEmpty
	{
		get
		{
			return SelectedTower == null;
		}
	}

	private bool m_Initialised = false;

	/// <summary>
	/// Stays -1 until SetupCallback assigns the slot position.
	/// </summary>
	int m_Index = -1;
	public UISprite m_TowerIcon;
	public GameObject m_SelectButtonParent;
	public UILabel m_CostLabel;
	public TweenScale m_TweenScale;
	public ParticleSystem m_SelectedParticleSystem;
	public ParticleSystem m_DeselectedParticleSystem;

	Vector3 m_InitialScale;

	System.Action<int> m_SelectedCallback;

	public void SetupCallback (int a_Index, Action<int> a_SelectedCallback)
	{
		m_Index = a_Index;
		m_SelectedCallback = a_SelectedCallback;
	}

	public void Initialise()
	{
		// Guarded so a second call cannot capture a scale a tween has already changed.
		if (!m_Initialised)
		{
			m_InitialScale = m_TowerIcon.transform.localScale;
			ResetIcon();
			m_Initialised = true;
		}
	}

	public void SelectedTowerSlot()
	{
		if (m_SelectedCallback != null)
		{
			// The receiver gets only the slot index and must look up the slot itself.
			m_SelectedCallback(m_Index);
		}
	}
	
	public void SelectTower( TowerSelection a_SelectedTower, float a_Duration = 0.75f )
	{
		ShowSelectedParticleEffect();

		m_TowerSelection = a_SelectedTower;
		m_TowerSelection.SetTowerSelected(this);

		m_TowerIcon.spriteName = m_TowerSelection.m_TowerIconSprite.spriteName;
		SetButtonEnabled(true);

		if (m_TowerSelection.Tower != null)
		{
			int cost = 0;
			// Only the first cost is shown; a null or empty array shows 0.
			int[] costs = m_TowerSelection.Tower.GetCost();

			if (costs != null && costs.Length > 0)
			{
				cost = costs[0];
			}
			
			m_CostLabel.text = cost.ToString();
		}
		else
		{
			// Reached for entries whose Tower is null, such as the random locked-tower entry.
			m_CostLabel.text = "?";
		}

		m_TowerIcon.gameObject.SetActive(true);
		m_SelectButtonParent.SetActive(true);
		m_CostLabel.gameObject.SetActive(true);

		// Restores the recorded scale in case a tween left it changed.
		m_TowerIcon.transform.localScale = m_InitialScale;
	}

	public void SetButtonEnabled( bool a_Enabled )
	{
		// The button's clickability is toggled through its collider; with no parent or collider
		// this does nothing.
		if (m_SelectButtonParent != null && m_SelectButtonParent.collider != null)
		{
			m_SelectButtonParent.collider.enabled = a_Enabled;
		}
	}

	public bool GetButtonEnabled()
	{
		if (m_SelectButtonParent != null && m_SelectButtonParent.collider != null)
		{
			return m_SelectButtonParent.collider.enabled;
		}
		
		return false;
	}

	public void DeselectTower()
	{
		ShowDeselectedParticleEffect();

		// Must come before ResetIcon, which nulls the reference used here.
		m_TowerSelection.SetTowerDeselected();
		SetButtonEnabled(false);

		ResetIcon();
	}

	public void CopyValuesFrom( TowerSelectIcon a_Other )
	{
		m_TowerIcon.spriteName = a_Other.m_TowerIcon.spriteName;
		m_TowerIcon.transform.localScale = m_InitialScale;

		m_CostLabel.text = a_Other.m_CostLabel.text;

		// Both slots now share one TowerSelection; the caller resets the other slot afterwards.
		m_TowerSelection = a_Other.m_TowerSelection;
		SetButtonEnabled(a_Other.GetButtonEnabled());

		m_TowerIcon.gameObject.SetActive(true);
		m_CostLabel.gameObject.SetActive(true);
		m_SelectButtonParent.SetActive(true);

		// Lets the selection learn which slot now holds it.
		m_TowerSelection.SetTowerMoved(this);
	}

	public void ResetIcon()
	{
		if (m_TweenScale != null)
		{
			m_TweenScale.enabled = false;
		}

		m_TowerIcon.gameObject.SetActive(false);
		m_SelectButtonParent.SetActive(false);
		m_CostLabel.gameObject.SetActive(false);

		m_CostLabel.text = string.Empty;
		// Nulling the selection is what makes IsEmpty true.
		m_TowerSelection = null;
		SetButtonEnabled(false);
	}

	public void ShowSelectedParticleEffect()
	{
		m_SelectedParticleSystem.Clear();
		m_SelectedParticleSystem.Play();
	}

	public void ShowDeselectedParticleEffect()
	{
		m_DeselectedParticleSystem.Clear();
		m_DeselectedParticleSystem.Play();
	}
}
