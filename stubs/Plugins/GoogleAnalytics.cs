// Stand-in for the Google Analytics plugin (Google.analytics): records page views and events in the log.
using UnityEngine;

public static class Google
{
	public static readonly GoogleAnalytics analytics = new GoogleAnalytics();
}

public class GoogleAnalytics
{
	public bool ignoreBootSignal { get; set; }

	public void logPageView(string a_Page)
	{
		Debug.Log("GA page view: " + a_Page);
	}

	public void logEvent(string a_Page, string a_Category, string a_Action, string a_Label)
	{
		Debug.Log("GA event: " + a_Page + " | " + a_Category + " | " + a_Action + " | " + a_Label);
	}

	public void logEvent(string a_Page, string a_Category, string a_Action, string a_Label, int a_Value)
	{
		Debug.Log("GA event: " + a_Page + " | " + a_Category + " | " + a_Action + " | " + a_Label + " | " + a_Value);
	}
}
