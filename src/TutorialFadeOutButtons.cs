/*
 * On enable, asks the manager to fade or unfade buttons relative to m_ButtonsToAffect;
 * ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TutorialFadeOutButtons : MonoBehaviour {
		
	public TutorialFadeOutButtonsManager m_Manager;
	
	public bool m_FadeOut;
	
	public UIButton[] m_ButtonsToAffect;
	
	// Update is called once per frame
	void Update () {
	}
	
	void OnEnable() {
		if (m_FadeOut) {
			m_Manager.FadeAllButtonsExcept(m_ButtonsToAffect);
		} else {
			m_Manager.UnfadeAllButtonsExcept(m_ButtonsToAffect);
		}
	}
}
