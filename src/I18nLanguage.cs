/// <summary> A language: its name (as Unity's SystemLanguage names it) and the locale of its column in the string table. </summary>
[System.Serializable]
public class I18nLanguage
{
	public string m_Language;
	public string m_Locale;

	public I18nLanguage()
	{
	}

	public I18nLanguage(string a_Language, string a_Locale)
	{
		m_Language = a_Language;
		m_Locale = a_Locale;
	}

	public override string ToString()
	{
		return m_Language + " (" + m_Locale + ")";
	}
}
