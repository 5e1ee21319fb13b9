/*
 * Keeps a label showing the player's screen name, stored in SecurePlayerPrefs under one key so the
 * label has a value before any server reply. Created, login and updated events store the new name
 * and logout stores "Player"; after each change the stored value is read back into the label.
 */
using UnityEngine;

public class JALVIBEXServerNameUpdater : MonoBehaviour {

	public UILabel m_JALVIBEXServerNameLabel;
	
	private const string PLAYER_PREFS_KEY = "JALVIBEXServerLastUserName";

	void Awake() {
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

	void Start() {
		UpdateJALVIBEXServerLabel();
	}

	void OnUserCreated(ServerStateObject a_SSO, UserDetails a_User) {
		OnUserDetailsReceived(a_User);
	}
	
	void OnUserLogin(ServerStateObject a_SSO, UserDetails a_User) {
		OnUserDetailsReceived(a_User);
	}
	
	void OnUserUpdated(ServerStateObject a_SSO, UserDetails a_User) {
		OnUserDetailsReceived(a_User);
	}

	void OnUserLoggedOut() {
		// Logging out resets the stored name to the default, so the label no longer shows the
		// previous user.
		SecurePlayerPrefs.SetString(PLAYER_PREFS_KEY, "Player");
		UpdateJALVIBEXServerLabel();
	}
	
	void OnUserDetailsReceived(UserDetails a_User) {
		// User details with an empty screen name are ignored, so the stored name stays.
		if(a_User != null && !string.IsNullOrEmpty(a_User.m_ScreenName)) {
			SecurePlayerPrefs.SetString(PLAYER_PREFS_KEY, a_User.m_ScreenName);
			UpdateJALVIBEXServerLabel();
		}
	}

	private void UpdateJALVIBEXServerLabel() {
		if(m_JALVIBEXServerNameLabel != null) {
			// Falls back to "Player" when nothing has been stored yet.
			string localUserName = SecurePlayerPrefs.GetString(PLAYER_PREFS_KEY, "Player", false);
			m_JALVIBEXServerNameLabel.text = localUserName;
		}
	}
}
