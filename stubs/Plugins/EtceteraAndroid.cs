// Stand-in for the Etcetera plugin's EtceteraAndroid: records the pages it is asked to show in a web view.
using UnityEngine;

public static class EtceteraAndroid
{
	public static void showWebView(string a_Url)
	{
		Debug.Log("EtceteraAndroid.showWebView(" + a_Url + ")");
	}
}
