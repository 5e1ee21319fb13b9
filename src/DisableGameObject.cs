/*
 * On enable, if m_HideInAllBuilds is set, or m_HideOnAndroid is set on Android, the object is
 * deactivated with its children when m_Disable is on and destroyed when m_Destroy is on.
 */
using UnityEngine;

public class DisableGameObject : MonoBehaviour 
{
	public bool m_Destroy;
	public bool m_HideInAllBuilds;
	public bool m_HideOnIOS;
	public bool m_HideOnAndroid;
	public bool m_HideOnWebPlayer;
	public bool m_Disable = true;
		
	void OnEnable()
	{
		if(m_HideInAllBuilds)
		{
			HideOrDestroyObject();
			return;
		}
		
		if(m_HideOnAndroid && Application.platform == RuntimePlatform.Android)
		{
			HideOrDestroyObject();
		}
	}
	
	void HideOrDestroyObject()
	{
		if(m_Disable)
			gameObject.SetActiveRecursively(false);
		
		if(m_Destroy)
			Destroy(gameObject);
	}
}
