/*
 * Resets static multiplayer match and tutorial state and clears saved active-game data when this
 * component's object wakes.
 */
using UnityEngine;

public class ResetMultiplayerGameData : MonoBehaviour {

	/// <summary>
	/// Awake runs before any Start in the scene, so other components' Start code sees the cleared
	/// values.
	/// </summary>
	void Awake () {
		GameLevelAsyncManager.m_AsyncGameData = null;
		GameLevelAsyncManager.m_CurrentGCMatch = null;
		GameLevelAsyncManager.m_DoHotseatGame = false;
		GameLevelAsyncManager.m_HotseatGameID = -1;
		GameLevelAsyncManager.m_HotseatNumPlayers = 0;
		GameLevelAsyncManager.m_NumRoundsForGame = 0;

		MultiplayerTutorialManager.m_DidFinishMultiplayerTutorial = false;

		GameCenterAsyncGameManager.ClearSavedActiveGameData();
	}
}
