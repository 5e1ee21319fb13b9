/*
 * Toggles pause for a running game and swaps between play and pause sprites. Awake registers both
 * sprites with UInGUI. Clicks toggle pause through UInGUI only while the game state is Started and
 * no dialogue is showing. The play sprite shows while paused and the pause sprite otherwise.
 * Because of ExecuteInEditMode, Awake and OnEnable also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PauseButton : MonoBehaviour 
{
	public UInGUI m_UINGuiManager;
	
	public UISprite m_PlaySprite;
	public UISprite m_PauseSprite;
	
	void Awake()
	{
		m_UINGuiManager.RegisterNewPauseButtonWidget(m_PlaySprite);
		m_UINGuiManager.RegisterNewPauseButtonWidget(m_PauseSprite);
	}
	
	void OnEnable()
	{
		// Enabling shows the unpaused look whatever UInGUI reports.
		UpdateSprite(false);
	}
	
	/// <summary>
	/// On release during play, the sprite is synced again with UInGUI's pause state.
	/// </summary>
	void OnPress(bool a_IsPressed)
	{
		if ((GameControl.gameState == _GameState.Started) &&
		    AdventureFrameworkHelper.m_IsShowingDialogue == false &&
			a_IsPressed == false)
		{
			UpdateSprite();
		}
	}
	
	void OnClick()
	{
		if ((GameControl.gameState == _GameState.Started) &&
		    AdventureFrameworkHelper.m_IsShowingDialogue == false)
		{
			ToggleGamePaused();
		}
	}
	
	public void ToggleGamePaused()
	{
		if (m_UINGuiManager.IsGamePaused == true)
		{
			UnpauseGame();
		}
		else
		{
			PauseGame();
		}
		UpdateSprite();
	}
	
	void PauseGame()
	{
		m_UINGuiManager.OnPauseGame();
	}
	
	void UnpauseGame()
	{
		m_UINGuiManager.OnUnpauseGame();
	}
	
	public void UpdateSprite()
	{
		UpdateSprite(m_UINGuiManager.IsGamePaused);
	}
	
	/// <summary>
	/// Exactly one of the two sprites is active after this call.
	/// </summary>
	public void UpdateSprite(bool a_IsPaused)
	{
		m_PlaySprite.gameObject.SetActive(a_IsPaused);
		m_PauseSprite.gameObject.SetActive(!a_IsPaused);
	}
}
