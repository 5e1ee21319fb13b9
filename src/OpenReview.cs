using UnityEngine;

/// <summary>
/// Opens a URL for app review
/// </summary>
public class OpenReview : MonoBehaviour 
{
	#region properties
	public string m_AppId;
	public bool m_Review;
	
	public string m_PackageNameAndroid;
	#endregion
	
	#region interface	
	void Start () 
	{
	}
	#endregion
	
	#region implementation
	void OnBtnClick ()
	{
		Application.OpenURL ("market://details?id="+m_PackageNameAndroid);
	}
	#endregion
}
