/*
 * Single-player variant of TutorialManager that keeps its viewed and skip state in
 * TutorialHelper's single-player fields. It hides the tutorial when the level's BuildManager
 * offers no ballista tower.
 */
using UnityEngine;

public class SinglePlayerTutorialManager : TutorialManager {

	/// <summary>
	/// Without a BuildManager or tower list, the tutorial is not hidden. With a list, one non-null
	/// ballista entry is enough to show it.
	/// </summary>
	protected override bool ShouldHideTutorial() {		
		if (BuildManager.buildManager != null && BuildManager.buildManager.towers != null) {
			foreach (UnitTower tower in BuildManager.buildManager.towers) {
				if (tower != null && tower.m_SiegecraftTowerType == SiegecraftTowerType.Ballista) {
					return false;
				}
			}
			Debug.LogWarning("Couldnt find a ballista tower for this level - can't show the tutorial without a ballista tower!");
			return true;
		}
		return false;
	}
	
	protected override bool GetTutorialViewedStage(int a_Stage) {
		// Stages are written through, but reads always answer false, so every stage is treated as
		// unviewed.
		return false;
	}
	
	protected override void SetTutorialViewedStage(int a_Stage, bool a_Viewed) {
		TutorialHelper.SetSinglePlayerTutorialViewedStage(a_Stage, a_Viewed);
	}

	protected override bool GetHasTutorialBeenViewed() {
		return TutorialHelper.SinglePlayerTutorialHasBeenViewed;
	}
	
	protected override void SetHasTutorialBeenViewed(bool a_Viewed) {
		TutorialHelper.SinglePlayerTutorialHasBeenViewed = a_Viewed;
	}
		
	protected override bool GetSkipTutorial() {
		return TutorialHelper.SkipSinglePlayerTutorial;
	}
	
	protected override void SetSkipTutorial(bool a_Skip) {
		TutorialHelper.SkipSinglePlayerTutorial = a_Skip;
	}
}
