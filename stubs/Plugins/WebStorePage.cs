// Stand-in for the web page hosting the player: answers Application.ExternalCall("PlaceOrder", id, key, version) on the next frame, always unpaid.
using UnityEngine;

public static class WebStorePage
{
	// The object the page's script sends its answers to.
	public static string m_ObjectName = "GFInventory";

	public static void Attach()
	{
		EngineHost.ExternalCallReceived -= OnExternalCall;
		EngineHost.ExternalCallReceived += OnExternalCall;
	}

	private static void OnExternalCall(string a_Function, object[] a_Args)
	{
		if (a_Function != "PlaceOrder")
		{
			return;
		}
		string key = a_Args[1] as string;
		string answer = "CreditsPurchaseFail";
		Debug.Log("Web store page: order " + a_Args[0] + " [" + key + "] -> " + answer);
		ServiceEvents.Post(() =>
		{
			GameObject target = GameObject.Find(m_ObjectName);
			if (target != null)
			{
				target.SendMessage(answer, key);
			}
		});
	}
}
