/*
 * Tints a Game Center button by authentication state, refreshing on authentication, failure and
 * logout events. Clicking shows achievements when the player is authenticated and otherwise starts
 * authentication.
 */
using UnityEngine;

public class GameCenterButton : MonoBehaviour 
{		
	public UISprite m_GCButton;
	public Color m_AuthenticatedColor = Color.white;
	public Color m_NotAuthenticatedColor = Color.grey;
	
	private void Awake()
	{
		// The colour is set once before subscribing, because the events only report later changes.
		UpdateButtonColor(true);
		GameCenterManager.playerAuthenticated += PlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate += PlayerFailedToAuthenticate;
		GameCenterManager.playerLoggedOut += PlayerLoggedOut;
	}
	
	private void OnDestroy()
	{
		// These are static events, so unsubscribing stops them from calling into a destroyed
		// component.
		GameCenterManager.playerAuthenticated -= PlayerAuthenticated;
		GameCenterManager.playerFailedToAuthenticate -= PlayerFailedToAuthenticate;
		GameCenterManager.playerLoggedOut -= PlayerLoggedOut;
	}
	
	private void PlayerAuthenticated()
	{
		UpdateButtonColor();
	}
	
	private void PlayerFailedToAuthenticate(string a_Error)
	{
		UpdateButtonColor();
	}
	
	private void PlayerLoggedOut()
	{
		UpdateButtonColor();
	}
	
	private void UpdateButtonColor(bool a_Immediate = false)
	{
		// The colour comes from the binding's current state, not from which event fired, so all
		// three handlers share this one path.
		if (GameCenterBinding.isPlayerAuthenticated())
		{
			m_GCButton.color = m_AuthenticatedColor;
		}
		else
		{
			m_GCButton.color = m_NotAuthenticatedColor;
		}
	}
	
	private void OnClick()
	{	
		if (GameCenterBinding.isGameCenterAvailable())
		{	
			if (GameCenterBinding.isPlayerAuthenticated())
			{			
				GameCenterBinding.showAchievements();
			}
			else
			{
				Debug.Log("Player not yet authenticated - trying to authenticate now...");
				GameCenterBinding.authenticateLocalPlayer();
			}
		}
		else
		{
			// When Game Center is unavailable the click only logs.
			Debug.Log("Game Center is not available...");
		}
	}
}
