using UnityEngine;
using System.Collections.Generic;

public class JALVIBEXServerNotifications : MonoBehaviour
{
	public UISprite m_NotificationSprite;
	public UILabel m_NotificationCount;
	private void Awake()
	{
		JALVIBEXServerAsyncGameManager.NewGameDataReceived += NewGameDataReceived;
		NewGameDataReceived();
	}
	private void OnDestroy()
	{
		JALVIBEXServerAsyncGameManager.NewGameDataReceived -= NewGameDataReceived;
	}
	private void NewGameDataReceived()
	{
		List<GameData> all = JALVIBEXServerAsyncGameManager.AllJALVIBEXServerGames;
		int numGamesToPlay = 0;
		if (all != null)
		{
			foreach (GameData item in all)
			{
				if (item != null)
				{
					if (!string.IsNullOrEmpty(item.m_GameData) && item.m_GameData.ToLower() != "null")
					{
						byte[] bytes = System.Convert.FromBase64String(item.m_GameData);
						// Do not load an AsyncGameData object from GameState as this can consume a significant amount of memory for no real reason (we are not copying this back)
						AsyncGameData asyncGameData = new AsyncGameData();
						asyncGameData.m_GameIsHotseat = false;
						asyncGameData.LoadFromBytes(bytes, false);
						if (asyncGameData.m_LoadedSuccessfully)
						{
							// Only count games where it is the current user's turn
							if (item.m_Players != null && item.m_Players.Count > asyncGameData.m_CurrentPlayerIndex && item.m_Players[asyncGameData.m_CurrentPlayerIndex].m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID)
							{
								numGamesToPlay++;
							}
						}
						else
						{
							Debug.LogWarning("Error loading game data for game [" + item + "] with data [" + item.m_GameData + "].");
						}						
					}
					else
					{
						// Game is starting - count if you are player 0
						if (item.m_Players != null && item.m_Players.Count > 0 && item.m_Players[0].m_UserID == JALVIBEXServerAsyncGameManager.CurrentUser.m_UserID)
						{
							numGamesToPlay++;
						}
					}
				}
			}
		}
		SetNotificationNumber(numGamesToPlay);
	}

	private void SetNotificationNumber(int a_Amount)
	{
		if (a_Amount > 0)
		{
			m_NotificationSprite.gameObject.SetActive(true);
			m_NotificationCount.gameObject.SetActive(true);
			m_NotificationCount.text = a_Amount.ToString();
		}
		else
		{
			m_NotificationSprite.gameObject.SetActive(false);
			m_NotificationCount.gameObject.SetActive(false);
		}
	}
}
