using UnityEngine;

public class SettingsScreenManager : MonoBehaviour
{
	public GameObject m_SettingsParent;
	public GameObject m_ParentToReturnTo;

	public void ShowSettingsScreen()
	{
		if (m_ParentToReturnTo != null)
			m_ParentToReturnTo.SetActive(false);
		m_SettingsParent.SetActive(true);
	}

	void BackOnClick()
	{
		m_SettingsParent.SetActive(false);
		if (m_ParentToReturnTo != null)
			m_ParentToReturnTo.SetActive(true);
	}
}
