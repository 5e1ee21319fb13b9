/*
 * Shows the player's Google Play Games display name on a label. It falls back to a name cached in
 * secure prefs, or "Player", and caches the name each time sign-in succeeds.
 */
using UnityEngine;

public class GoogleGamesNameUpdater : MonoBehaviour 
{
	private const string PLAYER_PREFS_KEY = "GPGLastUsername";
	public UILabel m_NameLabel;

	/// <summary>
	/// Subscribed only while enabled, so a sign-in that happens while the object is disabled does
	/// not update the label.
	/// </summary>
	void OnEnable()
	{
		GoogleGamesManager.OnSignInSucceeded += SignedIn;
	}

	void OnDisable()
	{
		GoogleGamesManager.OnSignInSucceeded -= SignedIn;
	}

	private void Start()
	{
		UpdatePlayerName();
	}
	
	private void SignedIn()
	{
		UpdatePlayerName();
		// The name is cached for later sessions that start before sign-in.
		SecurePlayerPrefs.SetString(PLAYER_PREFS_KEY, GoogleGamesBinding.GetCurrentPlayerDisplayName());	
	}

	private void UpdatePlayerName () 
	{
		if (m_NameLabel != null)
		{
			string playerName = SecurePlayerPrefs.GetString(PLAYER_PREFS_KEY, "Player", false);
		
			if (GoogleGamesBinding.GetIsSignedIn())
			{	
				playerName = GoogleGamesBinding.GetCurrentPlayerDisplayName();
			}

			m_NameLabel.text = playerName;
		}		
	}
}
