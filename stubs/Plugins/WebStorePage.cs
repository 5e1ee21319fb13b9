// Stand-in for the web page hosting the player: answers Application.ExternalCall("PlaceOrder", id, key, version) on the next frame, unpaid unless a test sets it paid.
using System.Runtime.CompilerServices;
using UnityEngine;

[assembly: InternalsVisibleTo("Tests")]

public static class WebStorePage
{
	// Only tests (by InternalsVisibleTo) may make the page answer paid.
	internal static bool m_Paid = false;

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
		string answer = m_Paid ? "CreditsPurchaseSuccess" : "CreditsPurchaseFail";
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
