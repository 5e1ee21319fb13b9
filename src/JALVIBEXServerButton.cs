/*
 * Colours the server button by login state and, when it is clicked, opens the logged-in panel or
 * the login panel. The colour is set in Awake, one frame after user created, login or updated
 * events, and at once on logout.
 */
using UnityEngine;
using System.Collections;

public class JALVIBEXServerButton : MonoBehaviour {

	public UIButton m_JALVIBEXServerButton;
	public Color m_AuthenticatedColor;
	public Color m_NotAuthenticatedColor;

	public GameCenterMultiplayerCustomGUI m_MultiplayerGUI;

	void Awake() {
		// Only this call asks for an immediate colour change; every later update passes false.
		UpdateButtonColor(true);

		JALVIBEXServerManager.OnUserCreated += OnUserCreated;
		JALVIBEXServerManager.OnUserLogin += OnUserLogin;
		JALVIBEXServerManager.OnUserUpdated += OnUserUpdated;
		JALVIBEXServerAsyncGameManager.OnUserLoggedOut += OnUserLoggedOut;
	}

	void OnDestroy() {
		JALVIBEXServerManager.OnUserCreated -= OnUserCreated;
		JALVIBEXServerManager.OnUserLogin -= OnUserLogin;
		JALVIBEXServerManager.OnUserUpdated -= OnUserUpdated;
		JALVIBEXServerAsyncGameManager.OnUserLoggedOut -= OnUserLoggedOut;
	}

	void OnUserCreated(ServerStateObject a_SSO, UserDetails a_User) {
		StartCoroutine(UpdateButtonColorDelayed());
	}

	void OnUserLogin(ServerStateObject a_SSO, UserDetails a_User) {
		StartCoroutine(UpdateButtonColorDelayed());
	}

	void OnUserUpdated(ServerStateObject a_SSO, UserDetails a_User) {
		StartCoroutine(UpdateButtonColorDelayed());
	}

	void OnUserLoggedOut() {
		UpdateButtonColor();
	}

	/// <summary>
	/// All callers use the default, so a_Immediate is always false here.
	/// </summary>
	private IEnumerator UpdateButtonColorDelayed(bool a_Immediate = false) {
		yield return null; //We send a message to update even after we get the user call - wait for that to send first.
		//Then update.

		UpdateButtonColor(a_Immediate);
	}

	private void UpdateButtonColor(bool a_Immediate = false) {
		if(JALVIBEXServerAsyncGameManager.IsUserLoggedIn) {
			m_JALVIBEXServerButton.defaultColor = m_AuthenticatedColor;
		}
		else {
			m_JALVIBEXServerButton.defaultColor = m_NotAuthenticatedColor;
		}
		m_JALVIBEXServerButton.UpdateColor(true, a_Immediate);
	}

	/// <summary>
	/// Opens the popup through its static wrappers, which do nothing if no popup instance exists.
	/// </summary>
	void OnClick () {
		if(JALVIBEXServerAsyncGameManager.IsUserLoggedIn) {
			JALVIBEXServerAccountCreation.ShowLoggedInRoot();
		}
		else {
			JALVIBEXServerAccountCreation.ShowLoginRoot();
		}
	}
}
