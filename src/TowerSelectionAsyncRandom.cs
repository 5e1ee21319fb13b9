/*
 * A list entry standing for a random still-locked tower: its Tower is always null, and it cycles
 * its sprites through the locked towers on a real-time timer until RandomTower picks one. The
 * locked list is gathered once during Awake through Initialise. While a slot holds this entry,
 * each sprite change is copied to that slot's icon as well.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TowerSelectionAsyncRandom : TowerSelection
{
	TowerSelectIcon m_TowerSelectedIcon;
	/// <summary>
	/// Index into m_AllLockedTowers of the tower shown; -1 before the first change.
	/// </summary>
	int m_CurrentlyShownIndex = -1;

	List<UnitTower> m_AllLockedTowers = new List<UnitTower>();
	float m_IconChangeTimeElapsed = 0f;
	public float m_IconChangeTimer = 0.5f;

	/// <summary>
	/// Becomes non-negative once RandomTower picks, which stops the cycling in Update.
	/// </summary>
	private int m_ForceShowIndex = -1;

	public override UnitTower Tower
	{
		get
		{
			// A null Tower makes a slot holding this entry show "?" as its cost.
			return null;
		}
	}

	public UnitTower RandomTower
	{
		get
		{
			if (m_AllLockedTowers != null && m_AllLockedTowers.Count > 0)
			{
				// Reading this property has effects: it picks an index from 0 to Count-1, fixes
				// the display on it and stops cycling.
				int forceShowIndex = UnityEngine.Random.Range(0, m_AllLockedTowers.Count);
				forceShowIndex = Mathf.Clamp(forceShowIndex, 0, m_AllLockedTowers.Count);

				m_ForceShowIndex = forceShowIndex;

				m_CurrentlyShownIndex = m_ForceShowIndex;
				DisplayIcon();

				return m_AllLockedTowers[forceShowIndex];
			}

			return null;
		}
	}
	
	protected override void Initialise ()
	{
		base.Initialise();

		UnitTower[] allTowers = TowerPrefabManager.GetAllTowerPrefabs();

		if (allTowers != null)
		{
			for (int i = 0; i < allTowers.Length; i++)
			{
				UnitTower tower = allTowers[i];

				// Lock state is read once here and the list is not rebuilt later.
				if (tower != null && !ExperienceManager.IsTowerTypeUnlocked(tower.m_SiegecraftTowerType))
				{
					m_AllLockedTowers.Add(tower);
				}
			}
		}

		ChangeIcon();
	}

	// Update is called once per frame
	void Update () 
	{
		if (m_ForceShowIndex < 0)
		{
			// Real delta time keeps the icons cycling while the game is paused.
			m_IconChangeTimeElapsed += scrTimeKeeper.Instance.f_realDeltaTime;
			
			if (m_IconChangeTimeElapsed >= m_IconChangeTimer)
			{
				ChangeIcon();
			}
		}
	}
		
	void ChangeIcon()
	{
		m_IconChangeTimeElapsed = 0f;

		if (m_AllLockedTowers != null && m_AllLockedTowers.Count > 0)
		{
			int randomIndex = UnityEngine.Random.Range(0, m_AllLockedTowers.Count);
			randomIndex = Mathf.Clamp(0, randomIndex, m_AllLockedTowers.Count - 1);

			// Re-rolls so the shown tower changes each time; with only one locked tower it
			// repeats.
			while (m_AllLockedTowers.Count > 1 && randomIndex == m_CurrentlyShownIndex)
			{
				randomIndex = UnityEngine.Random.Range(0, m_AllLockedTowers.Count);
				randomIndex = Mathf.Clamp(0, randomIndex, m_AllLockedTowers.Count - 1);
			}

			m_CurrentlyShownIndex = randomIndex;
			DisplayIcon();
		}
	}

	void DisplayIcon()
	{
		// Relies on a valid index, which both callers set just before calling.
		UnitTower lockedTower = m_AllLockedTowers[m_CurrentlyShownIndex];
		
		m_TowerIconSprite.spriteName = lockedTower.m_IconImageName;
		m_TowerModelSprite.spriteName = lockedTower.m_ModelIconImageName;
		m_TowerModelSprite.MakePixelPerfect();
		
		if (m_TowerSelectedIcon != null)
		{
			// Keeps the chosen slot's icon in step with the cycling sprite.
			m_TowerSelectedIcon.m_TowerIcon.spriteName = lockedTower.m_IconImageName;
		}
	}
	
	public override void SetTowerSelected( TowerSelectIcon a_SelectIcon )
	{
		m_TowerSelectedIcon = a_SelectIcon;
		
		base.SetTowerSelected(a_SelectIcon);
	}
	
	public override void SetTowerDeselected()
	{
		m_TowerSelectedIcon = null;
		
		base.SetTowerDeselected();
	}
	
	public override void SetTowerMoved( TowerSelectIcon a_SelectIcon )
	{
		// When slots shift, this follows the entry to its new slot so later sprite changes land
		// there.
		m_TowerSelectedIcon = a_SelectIcon;

		base.SetTowerMoved(a_SelectIcon);
	}

	public void SetupAsyncRandomTowerSelection()
	{
		Refresh();
	}
}
