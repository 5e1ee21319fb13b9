using UnityEngine;
using System;

/// <summary>
/// Shows the language choice on the first run; the flag buttons call LanguageSelected, which hides it for good.
/// </summary>
public class LanguageSelectionPopupFirstRun : MonoBehaviour
{
	private const string PREFS_LANGUAGE_CHOSEN = "LanguageChosen";

	public GameObject m_PopupRoot;

	public static event Action OnLanguagePopupDismissed;

	public static bool ShouldShowLanguagePopup()
	{
		return PlayerPrefs.GetInt(PREFS_LANGUAGE_CHOSEN, 0) == 0;
	}

	private void Start()
	{
		m_PopupRoot.SetActive(ShouldShowLanguagePopup());
	}

	public void LanguageSelected()
	{
		PlayerPrefs.SetInt(PREFS_LANGUAGE_CHOSEN, 1);
		PlayerPrefs.Save();
		m_PopupRoot.SetActive(false);
		if (OnLanguagePopupDismissed != null)
		{
			OnLanguagePopupDismissed();
		}
	}
}
