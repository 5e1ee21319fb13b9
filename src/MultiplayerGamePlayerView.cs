/*
 * Drives one player slot: Show sets the name and enables exactly one of the four state objects,
 * and a defeated player shows RIP even on their turn.
 */
using UnityEngine;

[System.Serializable]
public class MultiplayerGamePlayerView
{
	public GameObject	m_PlayerRoot;
	public UILabel		m_PlayerName;
	public GameObject   m_Active;
	public GameObject   m_Idle;
	public GameObject   m_RIP;
	public GameObject   m_Disabled;	
	
	public void Show(string a_PlayersName, bool a_IsPlayersTurn, bool a_IsPlayerDefeated, bool a_IsInGame)
	{
		m_PlayerRoot.SetActive(true);
		m_PlayerName.text = a_PlayersName;
		m_Active.SetActive((a_IsInGame && a_IsPlayersTurn && !a_IsPlayerDefeated));
		m_Idle.SetActive((a_IsInGame && !a_IsPlayersTurn && !a_IsPlayerDefeated));
		m_RIP.SetActive((a_IsInGame && a_IsPlayerDefeated));
		m_Disabled.SetActive((!a_IsInGame));
	}
	
	public void Hide()
	{
		// The root stays active here; only the name clears and the Disabled object shows.
		Show(string.Empty, false, false, false);	
	}
}
