using UnityEngine;

/// <summary>
/// An NGUI label showing a value between a translated prefix and suffix, e.g. "Wave 3".
/// </summary>
public class I18nUILabelPrefixSuffix : I18nBaseText
{
	public UILabel m_Label;
	public string m_PrefixTag;
	public string m_SuffixTag;

	private string m_Text = string.Empty;

	public string Text
	{
		get { return m_Text; }
		set
		{
			m_Text = value;
			UpdateText();
		}
	}

	public int IntValue
	{
		set { Text = value.ToString(); }
	}

	public float FloatValue
	{
		set { Text = Mathf.RoundToInt(value).ToString(); }
	}

	protected override void InitialiseI18nText()
	{
		UpdateText();
	}

	protected override void ReloadStringNewLanguage()
	{
		UpdateText();
	}

	public override void UpdateText()
	{
		if (m_Label == null)
		{
			m_Label = GetComponent<UILabel>();
		}
		// Words joined by spaces, as the game's callers join translated words and numbers.
		m_Label.text = string.Join(" ", System.Array.FindAll(new string[] { I18nManager.GetTranslatedString(m_PrefixTag), m_Text, I18nManager.GetTranslatedString(m_SuffixTag) }, a_Part => a_Part != string.Empty));
	}
}
