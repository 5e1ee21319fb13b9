/// <summary> A key of the string table. </summary>
public class I18nTag
{
	public string m_Tag;

	public I18nTag(string a_Tag)
	{
		m_Tag = a_Tag;
	}
}
