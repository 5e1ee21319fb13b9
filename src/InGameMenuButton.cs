/*
 * Toggles the pause menu. It responds to a button release during a started game outside dialogue,
 * to the application being paused, and to the Android back button. Its widgets are registered with
 * the UInGUI manager as pause-button widgets.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InGameMenuButton : MonoBehaviour 
{	
	public UInGUI m_UINGuiManager;
	public UIWidget[] m_Widgets;
	
	private void Awake()
	{
		for (int i = 0; i < m_Widgets.Length; i++)
		{
			m_UINGuiManager.RegisterNewPauseButtonWidget(m_Widgets[i]);
		}
	}
	
	private void OnPress(bool a_IsPressed)
	{
        // Acts on release (a_IsPressed false), and only while the game is started and no dialogue
        // is showing.
        if (GameControl.gameState == _GameState.Started && !AdventureFrameworkHelper.m_IsShowingDialogue && !a_IsPressed)
        {
            ToggleGamePaused();
        }
	}

	public void ToggleGamePaused()
	{
		// Hides only when paused with the menu open. Any other state, including paused without the
		// menu, pauses and shows the menu.
		if (m_UINGuiManager.IsGamePaused && m_UINGuiManager.IsMenuOpen)
		{
            HideInGameMenu();
		}
		else
		{
		    ShowInGameMenu();
		}
	}

    private void ShowInGameMenu()
    {
        m_UINGuiManager.OnPauseGame();
        m_UINGuiManager.ShowInGameMenu();
    }

    private void HideInGameMenu()
    {
        m_UINGuiManager.HideInGameMenu();
    }

    private void OnApplicationPause(bool a_Paused)
    {
        // DO NOT SHOW IN GAME MENU IF IN A DIALOGUE
        if (adv_DialogueManager.m_DialogueManager == null || !adv_DialogueManager.m_DialogueManager.m_InDialogue)
        {
            // The a_Paused value is not checked, so this runs both when the app is paused and when
            // it resumes.
            ShowInGameMenu();
        }
    }

    void OnEnable()
    {
        AndroidBackButtonManager.RegisterCallback(OnBackButtonPressed);
    }

    void OnDisable()
    {
        AndroidBackButtonManager.DeregisterCallback(OnBackButtonPressed);
    }

    void OnBackButtonPressed(ref bool a_Handled)
    {
        if (!a_Handled)
        {
            ToggleGamePaused();
            // Marking the press handled tells callbacks checked later to skip it.
            a_Handled = true;
        }
    }
}
