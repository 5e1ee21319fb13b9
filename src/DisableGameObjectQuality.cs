/*
 * On enable, checks JALVIBEXQuality.CurrentQualityLevel against the four hide flags. If the flag for
 * the current level is set, the object is deactivated with its children when m_Disable is on and
 * destroyed when m_Destroy is on, and both can apply.
 */
using UnityEngine;

public class DisableGameObjectQuality : MonoBehaviour 
{
	public bool m_Destroy;
	public bool m_HideOnLow;
	public bool m_HideOnMedium;
	public bool m_HideOnHigh;
	public bool m_HideOnUltra;
	public bool m_Disable = true;
	
	void OnEnable()
	{
		if ((m_HideOnLow && JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Low)
			|| (m_HideOnMedium && JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Medium)
			|| (m_HideOnHigh && JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.High)
			|| (m_HideOnUltra && JALVIBEXQuality.CurrentQualityLevel == JALVIBEXQualityLevel.Ultra))
		{
			HideOrDestroyObject();
		}
	
	}
	
	void HideOrDestroyObject()
	{
		if(m_Disable)
		{
			gameObject.SetActiveRecursively(false);
		}
		if(m_Destroy)
			Destroy(gameObject);
	}
}
