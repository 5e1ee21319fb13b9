/*
 * Recolors every ButtonToFade according to whether its UIButton is in the given list.
 * FadeAllButtonsExcept fades the listed buttons and resets the rest, and UnfadeAllButtonsExcept
 * resets the listed buttons and fades the rest.
 */
using UnityEngine;

public class TutorialFadeOutButtonsManager : MonoBehaviour {
	
	public ButtonToFade[] m_ButtonsToFade;
	
	/// <summary>
	/// Hidden in the inspector, so only code or the grey default sets it.
	/// </summary>
	[HideInInspector]
	public Color m_FadeColor = Color.grey;
	
	public void UnfadeAllButtonsExcept(UIButton[] a_Buttons) {
		foreach (ButtonToFade button in m_ButtonsToFade) {
			if (button != null) {
				
				bool shouldFade = false;
				// Matches by reference; null list entries never match.
				foreach (UIButton butToCheck in a_Buttons) {
					if (butToCheck != null && button.m_UIButton == butToCheck) {
						shouldFade = true;
						break;
					}
				}

				if (!shouldFade) {
					button.SetColor(m_FadeColor);
				} else {
					button.ResetColor();
				}
			}	
		}
	}

	public void FadeAllButtonsExcept(UIButton[] a_Buttons) {
		foreach (ButtonToFade button in m_ButtonsToFade) {
			if (button != null) {
				
				bool shouldFade = false;
				foreach (UIButton butToCheck in a_Buttons) {
					if (butToCheck != null && button.m_UIButton == butToCheck) {
						shouldFade = true;
						break;
					}
				}

				if (shouldFade) {
					button.SetColor(m_FadeColor);
				} else {
					button.ResetColor();
				}
			}	
		}
	}
}
