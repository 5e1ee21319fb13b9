using UnityEngine;

public class ButtonToFade : MonoBehaviour
{
	public UIButton m_UIButton;

	private UIWidget[] m_Widgets;
	private Color[] m_OriginalColors;

	void Awake()
	{
		StoreColors();
	}

	void StoreColors()
	{
		if (m_Widgets != null)
			return;
		m_Widgets = GetComponentsInChildren<UIWidget>(true);
		m_OriginalColors = new Color[m_Widgets.Length];
		for (int i = 0; i < m_Widgets.Length; i++)
			m_OriginalColors[i] = m_Widgets[i].color;
	}

	public void SetColor(Color a_Color)
	{
		StoreColors();
		for (int i = 0; i < m_Widgets.Length; i++)
			m_Widgets[i].color = m_OriginalColors[i] * a_Color;
	}

	public void ResetColor()
	{
		StoreColors();
		for (int i = 0; i < m_Widgets.Length; i++)
			m_Widgets[i].color = m_OriginalColors[i];
	}
}
