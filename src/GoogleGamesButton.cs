/*
 * Tints a Google Play Games button by sign-in state, refreshing on sign-in success, failure and
 * sign-out. Clicking shows all achievements when signed in and otherwise starts sign-in.
 */
using UnityEngine;

public class GoogleGamesButton : MonoBehaviour 
{	
	public UISprite m_GCButton;
	public Color m_AuthenticatedColor = Color.white;
	public Color m_NotAuthenticatedColor = Color.grey;
	
	private void Awake()
	{
		// The initial colour is set before subscribing, since the events only report later
		// changes.
		UpdateButtonColor();
		GoogleGamesManager.OnSignInSucceeded += PlayerAuthenticated;
		GoogleGamesManager.OnSignInFailed += PlayerFailedToAuthenticate;
		GoogleGamesManager.OnSignedOut += PlayerLoggedOut;
	}
	
	private void OnDestroy()
	{
		GoogleGamesManager.OnSignInSucceeded -= PlayerAuthenticated;
		GoogleGamesManager.OnSignInFailed -= PlayerFailedToAuthenticate;
		GoogleGamesManager.OnSignedOut -= PlayerLoggedOut;
	}
	
	private void PlayerAuthenticated()
	{
		UpdateButtonColor();
	}
	
	private void PlayerFailedToAuthenticate()
	{
		UpdateButtonColor();
	}
	
	private void PlayerLoggedOut()
	{
		UpdateButtonColor();
	}
	
	private void UpdateButtonColor()
	{
		// The colour reflects the binding's current sign-in state, whichever event triggered the
		// refresh.
		if (GoogleGamesBinding.GetIsSignedIn())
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
		if (GoogleGamesBinding.GetIsSignedIn())
		{	
			GoogleGamesBinding.DoShowAllAchievements();
		}
		else
		{
			Debug.Log("GPG - Player not yet signed in - trying to sign-in now...");
			// Sign-in is asynchronous; the button recolours when the matching event arrives.
			GoogleGamesBinding.DoSignIn();
		}
		
	}
}
