/*
 * Shows a two-choice vote panel that pauses the game and logs the chosen option to analytics. A
 * vote or a close hides the panel, unpauses the game, clears the dialogue flag and raises
 * OnVoteComplete.
 */
using UnityEngine;
using System;

public class VoteTaker : MonoBehaviour {
	/// <summary>
	/// False only between ShowVote and HideVote.
	/// </summary>
	public static bool m_Done = true;
	public GameObject m_Panel;
	
	public static event Action OnVoteComplete;
	private static void OnVoteCompleteEvent()
	{
		if( OnVoteComplete != null )
			OnVoteComplete();
	}
	
	private void OnClosePressed()
	{
		HideVote();
	}
	
	private void VoteSamurai()
	{
		Google.analytics.logPageView("/SiegecraftTD v1.0.3 Voted_Samurai");
		Google.analytics.logEvent ("/SiegecraftTD v1.0.3", "Game", "Voted", "Voted_Samurai" );
		HideVote();
	}
	private void VoteVikings()
	{
		Google.analytics.logPageView("/SiegecraftTD v1.0.3 Voted_Vikings");
		Google.analytics.logEvent ("/SiegecraftTD v1.0.3", "Game", "Voted", "Voted_Vikings" );
		HideVote();
	}
	
	/// <summary>
	/// Closing without voting takes this same path, so listeners cannot tell a vote from a close.
	/// </summary>
	private void HideVote()
	{
		m_Panel.SetActive(false);
		UInGUI.UnpauseGameStatic();
		AdventureFrameworkHelper.m_IsShowingDialogue = false;
		m_Done = true;
		OnVoteCompleteEvent();
	}
	
	private void ShowVote()
	{
		m_Done = false;
		m_Panel.SetActive(true);
		UInGUI.HideGUIBlocker();
		UInGUI.PauseGameStatic();
	}
}
