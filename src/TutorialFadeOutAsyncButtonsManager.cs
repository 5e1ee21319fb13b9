/*
 * Holds the widget groups and the two colors that TutorialFadeOutAsyncButtons applies. Awake
 * publishes this instance through the static m_Instance, so the latest one to wake is the one
 * used.
 */
using UnityEngine;

public class TutorialFadeOutAsyncButtonsManager : MonoBehaviour {

	public static TutorialFadeOutAsyncButtonsManager m_Instance;
	
	/// <summary>
	/// Arrays may be left empty or hold null entries; the fade code skips them.
	/// </summary>
	public UIWidget[] m_FadeDefendProvinceButtons;
	public UIWidget[] m_FadeAttackButtons;
	public UIWidget[] m_FadeBuildButtons;
	public UIWidget[] m_FadeMineButtons;
	public UIWidget[] m_FadeTrainButtons;
	public UIWidget[] m_FadeViewButtons;
	
	public UIWidget[] m_FadeKnightsMinusButtons;
	public UIWidget[] m_FadeKnightsPlusButtons;
	public UIWidget[] m_FadeCatapultsMinusButtons;
	public UIWidget[] m_FadeCatapultsPlusButtons;
	public UIWidget[] m_FadeAttackBackButtons;
	
	public UIWidget[] m_FadeBuildCatapultButtons;
	public UIWidget[] m_FadeBuildDirigibleButtons;
	public UIWidget[] m_FadeBuildMineButtons;
	public UIWidget[] m_FadeBuildBarracksButtons;
	public UIWidget[] m_FadeBuildFarmButtons;
	public UIWidget[] m_FadeBuildBackButtons;
	
	public UIWidget[] m_FadeCancelAttackButtons;
	public UIWidget[] m_FadeConfirmAttackButtons;

	/// <summary>
	/// Restored on groups whose flag is false.
	/// </summary>
	public Color m_OriginalColor = Color.white;
	public Color m_FadeColor = Color.grey;

	private void Awake() {		
		m_Instance = this;
	}
}
