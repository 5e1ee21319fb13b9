using UnityEngine;

public class UIButtonLoadLevel : MonoBehaviour
{
	public static bool m_ShopButtonPressed;
	
	/// <summary>
	/// Determines whether this is a Shop button or not. If so, loading should happen through blank.
	/// </summary>
	public bool m_ShopButton;
	
	/// <summary>
	/// Level name that this button should load.
	/// </summary>
	public string m_LevelToLoad;
	
	/// <summary>
	/// Determines whether this button should load the Scene though BlankNGUIScene first, which is useful when we
	/// want to make sure that a Scene's UI will be completely destroyed on Start. Not used commonly. The initial
	/// concept is to use this when clicking "Replay" from a PopUp, because sometimes the Close animation isn't done
	/// when a new Scene is loaded. So, when loading through blank first, its animations are cleaned up properly,
	/// including the source panel being destroyed.
	/// </summary>
	public bool m_LoadThroughBlankScene = true;
	
	/// <summary>
	/// Raises the click event.
	/// </summary>
	private void OnClick()
	{
		if(m_ShopButton)
		{
			m_ShopButtonPressed = true;
			JALVIBEXApplication.LoadLevelThroughBlank(m_LevelToLoad);
		}
		else
		{
			if(m_LoadThroughBlankScene)
			{
				JALVIBEXApplication.LoadLevelThroughBlank(m_LevelToLoad);
			}
			else
			{
				JALVIBEXApplication.LoadLevel(m_LevelToLoad);
			}
		}
	}
}
