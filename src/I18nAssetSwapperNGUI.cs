/*
 * Switches NGUI fonts to a chosen language by pointing each base font's replacement at the font
 * configured for that language and locale. A static entry point forwards to the last instance that
 * ran Awake, so the call does nothing until one exists.
 */
using UnityEngine;

[System.Serializable]
public class UIFontCombination
{
  public I18nLanguage m_Language;
  public UIFont m_LanguageFont;
}

[System.Serializable]
public class UIFontLanguageGroup
{
  public UIFont m_BaseFont;
  public UIFontCombination[] m_PossibleCombinations;
}

public class I18nAssetSwapperNGUI : MonoBehaviour
{
  private static I18nAssetSwapperNGUI m_Instance;
  public UIFontLanguageGroup[] m_FontLanguageGroups;
  
  void Awake()
  {
    m_Instance = this;
    _UpdateFontsToLanguage(I18nManager.StaticLanguage);
  }

  public static void UpdateFontsToLanguage(I18nLanguage a_Language)
  {
    if(m_Instance != null)
    {
      m_Instance._UpdateFontsToLanguage(a_Language);
    }
  }
  
  public void _UpdateFontsToLanguage(I18nLanguage a_Language)
  {
    foreach(UIFontLanguageGroup fontGroup in m_FontLanguageGroups)
    {
      bool fontCombinationMatch = false;
      foreach(UIFontCombination combination in fontGroup.m_PossibleCombinations)
      {
        // Both language and locale must match; the first matching entry wins, and with none the
        // base font keeps its previous replacement and a warning is logged.
        if(combination.m_Language.m_Language == a_Language.m_Language && combination.m_Language.m_Locale == a_Language.m_Locale)
        {
          fontGroup.m_BaseFont.replacement = combination.m_LanguageFont;
          fontCombinationMatch = true;
          break;
        }
      }
	  
      if(fontCombinationMatch == false)
      {
        Debug.LogWarning("Couldnt find a matching font for the language [" + a_Language + "] to update the font [" + fontGroup.m_BaseFont.name + "].", fontGroup.m_BaseFont);
      }
    }
  }
}
