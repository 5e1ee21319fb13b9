/*
 * On enable, if m_HideInAllBuilds or m_HideOnAndroid is set, the object is deactivated with its
 * children when m_Disable is on and destroyed when m_Destroy is on.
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
		
		if(m_HideOnAndroid)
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
