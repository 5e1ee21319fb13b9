using UnityEngine;

/// <summary>
/// Opens a URL externally or in a web view
/// </summary>
public class OpenUrl : MonoBehaviour 
{
	#region properties
	public string m_Url;
	public bool m_External = false;
	#endregion
	
	#region interface	
	void Start () 
	{
	}
	#endregion
	
	#region implementation
	void OnBtnClick ()
	{
		if(m_External)
			Application.OpenURL(m_Url);
		else
			EtceteraAndroid.showWebView(m_Url);
	}
	#endregion
}
