/*
 * Each enable recolors the async game buttons held by TutorialFadeOutAsyncButtonsManager. For each
 * button group, its flag picks the manager's fade color when true and the original color when
 * false. Every group is set on every enable, so a later step's component fully replaces an earlier
 * step's look instead of adding to it. If no manager has woken, nothing changes.
 */
using UnityEngine;

public class TutorialFadeOutAsyncButtons : MonoBehaviour {

	/// <summary>
	/// Each flag maps to the array of the same name in the manager.
	/// </summary>
	public bool m_FadeDefendProvinceButton = true;
	public bool m_FadeAttackButton = true;
	public bool m_FadeBuildButton = true;
	public bool m_FadeMineButton = true;
	public bool m_FadeTrainButton = true;
	public bool m_FadeViewButton = true;
	
	public bool m_FadeKnightsMinusButton = true;
	public bool m_FadeKnightsPlusButton = true;
	public bool m_FadeCatapultsMinusButton = true;
	public bool m_FadeCatapultsPlusButton = true;
	public bool m_FadeAttackBackButton = true;
	
	public bool m_FadeBuildCatapultButton = true;
	public bool m_FadeBuildDirigibleButton = true;
	public bool m_FadeBuildMineButton = true;
	public bool m_FadeBuildBarracksButton = true;
	public bool m_FadeBuildFarmButton = true;
	public bool m_FadeBuildBackButton = true;
	
	public bool m_FadeCancelAttackButton = true;
	public bool m_FadeConfirmAttackButton = true;

	/// <summary>
	/// Reads the static instance each time, so it reflects the most recently woken manager.
	/// </summary>
	private static TutorialFadeOutAsyncButtonsManager Manager {
		get {
			return TutorialFadeOutAsyncButtonsManager.m_Instance;
		}
	}	

	private void OnEnable() {
		
		if (Manager != null) {
			FadeOutWidgets(Manager.m_FadeDefendProvinceButtons, 
				m_FadeDefendProvinceButton);
			FadeOutWidgets(Manager.m_FadeAttackButtons, m_FadeAttackButton);
			FadeOutWidgets(Manager.m_FadeBuildButtons, m_FadeBuildButton);
			FadeOutWidgets(Manager.m_FadeMineButtons, m_FadeMineButton);
			FadeOutWidgets(Manager.m_FadeTrainButtons, m_FadeTrainButton);
			FadeOutWidgets(Manager.m_FadeViewButtons, m_FadeViewButton);
			
			FadeOutWidgets(Manager.m_FadeKnightsMinusButtons, m_FadeKnightsMinusButton); 
			FadeOutWidgets(Manager.m_FadeKnightsPlusButtons, m_FadeKnightsPlusButton); 
			FadeOutWidgets(Manager.m_FadeCatapultsMinusButtons, m_FadeCatapultsMinusButton); 
			FadeOutWidgets(Manager.m_FadeCatapultsPlusButtons, m_FadeCatapultsPlusButton); 
			FadeOutWidgets(Manager.m_FadeAttackBackButtons, m_FadeAttackBackButton); 
			
			FadeOutWidgets(Manager.m_FadeBuildCatapultButtons, m_FadeBuildCatapultButton); 
			FadeOutWidgets(Manager.m_FadeBuildDirigibleButtons, m_FadeBuildDirigibleButton); 
			FadeOutWidgets(Manager.m_FadeBuildMineButtons, m_FadeBuildMineButton); 
			FadeOutWidgets(Manager.m_FadeBuildBarracksButtons, m_FadeBuildBarracksButton); 
			FadeOutWidgets(Manager.m_FadeBuildFarmButtons, m_FadeBuildFarmButton); 
			FadeOutWidgets(Manager.m_FadeBuildBackButtons, m_FadeBuildBackButton); 
			
			FadeOutWidgets(Manager.m_FadeCancelAttackButtons, m_FadeCancelAttackButton); 
			FadeOutWidgets(Manager.m_FadeConfirmAttackButtons, m_FadeConfirmAttackButton); 
		}
	}

	/// <summary>
	/// Picks the color, then hands off to the color overload; for example, a_Fade set to false
	/// restores m_OriginalColor, which is white unless changed on the manager.
	/// </summary>
	private static void FadeOutWidgets(UIWidget[] a_Widgets, bool a_Fade) {
		FadeOutWidgets(a_Widgets, 
			a_Fade ? 
				Manager.m_FadeColor : 
				Manager.m_OriginalColor);
	}
	
	/// <summary>
	/// Null arrays and null entries are skipped, so groups left unassigned on the manager are
	/// ignored.
	/// </summary>
	private static void FadeOutWidgets(UIWidget[] a_Widgets, Color a_FadeColor) {
		if (a_Widgets != null) {
			foreach (UIWidget widget in a_Widgets) {
				if (widget != null) {
					widget.color = a_FadeColor;
				}
			}
		}
	}
}
