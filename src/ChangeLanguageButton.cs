/*
 * A flag button that selects a language. Its sprite is fully opaque while the current I18nManager
 * language and locale both match m_Language, and fades to m_FadeAlpha otherwise; it refreshes
 * whenever ReloadStrings fires. A click applies the language only when both of its fields are
 * non-empty, then tells any first-run popup that a choice was made, whether or not a language was
 * applied.
 */
using UnityEngine;

public class ChangeLanguageButton : MonoBehaviour 
{
	public LanguageSelectionPopupFirstRun m_LanguagePopupFirstRun = null;
	
	public I18nLanguage m_Language = null;
	
	public UISprite m_FlagSprite = null;
	
	public float m_FadeAlpha = 0.25f;
	public bool m_DoFadeSprite = true;
	
	private void OnEnable()
	{
		I18nManager.ReloadStrings += EnableOrDisableFlag;
		
		EnableOrDisableFlag();
	}
	
	private void OnDisable()
	{
		I18nManager.ReloadStrings -= EnableOrDisableFlag;
	}
	
	private void EnableOrDisableFlag()
	{
		if (m_DoFadeSprite)
		{
			// m_Language is read here without a null check, so it must be assigned whenever
			// m_DoFadeSprite is true.
			if ((I18nManager.StaticLanguage != null) && (I18nManager.StaticLanguage.m_Language == m_Language.m_Language) && (I18nManager.StaticLanguage.m_Locale == m_Language.m_Locale))
			{
				m_FlagSprite.alpha = 1.0f;
			}
			else
			{
				m_FlagSprite.alpha = m_FadeAlpha;
			}
		}
	}
    
    private void OnClick()
    {
    	if ((m_Language != null) && !string.IsNullOrEmpty(m_Language.m_Language) && !string.IsNullOrEmpty(m_Language.m_Locale)) {
        	DoChangeLanguage(m_Language);
		}
		
		if (m_LanguagePopupFirstRun != null) {
			m_LanguagePopupFirstRun.LanguageSelected();
		}
    }
    
    private void DoChangeLanguage(I18nLanguage a_NewLanguage)
    {
        // first set normally
        I18nManager.Instance.SetLanguage(a_NewLanguage);

        Debug.Log("Language just changed to [" + a_NewLanguage.m_Language + "].");

        // Load all the scene's translations keys for this language
        I18nManager.LoadKeysAndTagsForLanguage(a_NewLanguage, true, true);
        // The event is raised only after the keys have loaded, so every listening flag, this one
        // included, re-evaluates against the new language.
        I18nManager.ReloadStringsEvent();
        I18nAssetSwapperNGUI.UpdateFontsToLanguage(a_NewLanguage);
    }
}
