using System;
using UnityEngine;

/****************************************************/
/* class: scrInformationRotator
 * 
 * This class is serve for temple run like game
 * Use for simple random infomations.
 * Can be separate into different class later if need more complex task
 * 
 */
/****************************************************/ 
public class scrInformationRotator : MonoBehaviour {

    public UILabel label;
    public string[] infoStringTags;
    private int index = 0;
    private int changeText = 2;

    void Awake()
    {
        I18nManager.ReloadStrings += this.ReloadString;
    }

    void OnDestroy()
    {
        I18nManager.ReloadStrings -= this.ReloadString;
    }

    void ReloadString()
    {
        if (index < infoStringTags.Length && index >= 0)
        {
            label.text = I18nManager.GetTranslatedString(infoStringTags[index]);
        }

        string language = I18nManager.StaticLanguage.m_Locale;
        if (language == "ko" || language == "ja")
        {
            label.characterSpacing = 1;
            label.lineSpacing = 1.1f;
        }
    }

	void OnDisable () {
        
	}

    // Pick a random information string to display

    void OnEnable()
    {
        index = UnityEngine.Random.Range(0, infoStringTags.Length);
        if (index < infoStringTags.Length)
        {
            label.text = I18nManager.GetTranslatedString(infoStringTags[index]);
        }

        string language = I18nManager.StaticLanguage.m_Locale;
        if ( language == "ko" || language == "ja" )
        {
            label.characterSpacing = 1 ;
            label.lineSpacing = 1.1f ;
        }
    }
}
