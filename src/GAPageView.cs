/*
 * When the component starts, sends its configured page name once as a page view, but only if the
 * analytics object exists.
 */
using UnityEngine;

public class GAPageView : MonoBehaviour 
{
	public string pageView;
	
	void Start ()
	{
		if(Google.analytics != null)
		{
			Google.analytics.logPageView(pageView);
		}
	}
}
