/*
 * Multiplayer variant of TutorialManager. The static flag m_ShouldShowMultiplayerTutorial decides
 * whether tutorials begin or are destroyed on start, and each viewed, stage and skip override
 * reads or writes the multiplayer fields of TutorialHelper. Marking the tutorial viewed also sets
 * the static m_DidFinishMultiplayerTutorial, which this class only ever sets to true.
 */
using UnityEngine;

public class MultiplayerTutorialManager : TutorialManager {
	
	public bool m_DoShowMultiplayerTutorialInEditor = true;
	
	/// <summary>
	/// Read by both start checks, which always give opposite answers from it.
	/// </summary>
	public static bool m_ShouldShowMultiplayerTutorial;	
	public static bool m_DidFinishMultiplayerTutorial = false;	
	public static bool m_SettingActionsProgramatically;	
	
	protected override bool ShouldBeginTutorialsOnStart() {
		return m_ShouldShowMultiplayerTutorial;
	}	
	
	protected override bool ShouldDestroyTutorialsOnStart() {
		return !m_ShouldShowMultiplayerTutorial;
	}

	protected override bool GetTutorialViewedStage(int a_Stage) {
		return TutorialHelper.GetMultiPlayerTutorialViewedStage(a_Stage);
	}
	
	protected override void SetTutorialViewedStage(int a_Stage, bool a_Viewed) {
		TutorialHelper.SetMultiPlayerTutorialViewedStage(a_Stage, a_Viewed);
	}
	
	protected override bool GetHasTutorialBeenViewed() {
		return TutorialHelper.MultiPlayerTutorialHasBeenViewed;
	}
	
	protected override void SetHasTutorialBeenViewed(bool a_Viewed) {
		TutorialHelper.MultiPlayerTutorialHasBeenViewed = a_Viewed;
		// Passing false leaves m_DidFinishMultiplayerTutorial as it was, so once it is set here it
		// stays true.
		if (a_Viewed) {
			m_DidFinishMultiplayerTutorial = true;
		}
	}
	
	protected override bool GetSkipTutorial() {
		return TutorialHelper.SkipMultiPlayerTutorial;
	}
	
	protected override void SetSkipTutorial(bool a_Skip) {
		TutorialHelper.SkipMultiPlayerTutorial = a_Skip;
	}
	
	private void OnViewWebsite() {
		Application.OpenURL("http://www.studio.example");
	}
}
