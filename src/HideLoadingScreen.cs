using System.Collections;
using UnityEngine;

/// <summary>
/// Hides a loading screen. Useful for when we want to hide it at an arbitrary place within the hierarchy, but
/// want to be sure that we don't go back and forth between calling HideLoadingScreen and ShowLoadingScreen.
/// </summary>
public class HideLoadingScreen : MonoBehaviour
{
	/// <summary>
	/// Determines whether we should completely fill the loading screen progress bar and wait for a frame before
	/// hiding the loading screen.
	/// </summary>
	public bool m_DoDelayOneFrame = true;
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		if(!m_DoDelayOneFrame)
		{
			LoadingScreen.ForciblyHideLoadingScreen();
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private IEnumerator Start()
	{
		if(m_DoDelayOneFrame)
		{
			LoadingScreen.UpdateProgressBarValue(1.0f);
			yield return null;
			
			yield return null;
			
			LoadingScreen.ForciblyHideLoadingScreen();
		}
	}
}
