/*
 * Shows the player's name on a label. It starts from an alias cached in secure prefs, defaulting
 * to "Player", and swaps in the live Game Center alias when authenticated. Each authentication
 * saves the alias for later sessions.
 */
using UnityEngine;

public class GameCenterNameUpdater : MonoBehaviour 
{	
	private const string PLAYER_PREFS_KEY = "GameCenterLastUserName";

	public UILabel m_GameCenterNameLabel;
	
	private void Awake () 
	{		
		GameCenterManager.playerAuthenticated += OnPlayerAuthenticated;
	}
	
	private void OnDestroy()
	{
		GameCenterManager.playerAuthenticated -= OnPlayerAuthenticated;
	}
	
	private void Start()
	{
		UpdateGameCenterLabel();
	}
	
	private void OnPlayerAuthenticated()
	{
		UpdateGameCenterLabel();
		// Saving here lets a later launch show the name before Game Center authentication
		// completes.
		SecurePlayerPrefs.SetString(PLAYER_PREFS_KEY, GameCenterBinding.playerAlias());	}
	
	private void UpdateGameCenterLabel()
	{
		if (m_GameCenterNameLabel != null)
		{
			string playerName = SecurePlayerPrefs.GetString(PLAYER_PREFS_KEY, "Player", false);
		
			// Without an authenticated Game Center player, the cached name or "Player" stays.
			if (GameCenterBinding.isGameCenterAvailable() && GameCenterBinding.isPlayerAuthenticated())
			{				
				playerName = GameCenterBinding.playerAlias();
			}

			m_GameCenterNameLabel.text = playerName;
		}		
	}
}
