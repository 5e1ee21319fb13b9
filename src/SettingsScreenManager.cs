using UnityEngine;

public class SettingsScreenManager : MonoBehaviour
{
	public GameObject m_SettingsParent;
	public GameObject m_ParentToReturnTo;

	// One button a quality level (Low to Ultra) and one a volume step (silent to full), in order.
	public GameObject[] m_QualityButtons = new GameObject[0];
	public GameObject[] m_SFXVolumeButtons = new GameObject[0];
	public GameObject[] m_MusicVolumeButtons = new GameObject[0];
	public UICheckbox m_SFXMuteCheckbox;

	public void ShowSettingsScreen()
	{
		if (m_ParentToReturnTo != null)
			m_ParentToReturnTo.SetActive(false);
		m_SettingsParent.SetActive(true);
		m_SFXMuteCheckbox.isChecked = AudioHelper.SFXIsMuted;
	}

	void BackOnClick()
	{
		m_SettingsParent.SetActive(false);
		if (m_ParentToReturnTo != null)
			m_ParentToReturnTo.SetActive(true);
	}

	void QualityOnClick(GameObject a_Button)
	{
		JALVIBEXQuality.CurrentQualityLevel = (JALVIBEXQualityLevel)System.Array.IndexOf(m_QualityButtons, a_Button);
		JALVIBEXQuality.ApplySettings();
	}

	void SFXVolumeOnClick(GameObject a_Button)
	{
		AudioHelper.SFXVolume = VolumeStep(m_SFXVolumeButtons, a_Button);
		Debug.Log("SettingsScreenManager :: Sound volume [" + AudioHelper.SFXVolume + "].");
	}

	void MusicVolumeOnClick(GameObject a_Button)
	{
		scrAudioSequencer.Instance.SetMasterVolume(VolumeStep(m_MusicVolumeButtons, a_Button));
		Debug.Log("SettingsScreenManager :: Music volume [" + AudioHelper.MusicVolume + "].");
	}

	void SFXMuteOnChecked(bool a_Muted)
	{
		AudioHelper.SFXIsMuted = a_Muted;
		Debug.Log("SettingsScreenManager :: Sound muted [" + a_Muted + "].");
	}

	static float VolumeStep(GameObject[] a_Buttons, GameObject a_Button)
	{
		return (float)System.Array.IndexOf(a_Buttons, a_Button) / (a_Buttons.Length - 1);
	}
}
