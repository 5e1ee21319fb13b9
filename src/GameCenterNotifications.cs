/*
 * Shows a badge counting the turn-based matches that are waiting on the local player. The count is
 * recomputed at Awake and on every match-list update.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCenterNotifications : MonoBehaviour 
{		
	public UISprite m_NotificationSprite;
	public UILabel m_NotificationCount;

	private void Awake()
	{
		GameCenterAsyncGameManager.GameCenterMatchesListUpdated += GameCenterMatchesUpdated;
		// Called once directly so the badge is correct before the first update event arrives.
		GameCenterMatchesUpdated();
	}
	
	private void OnDestroy()
	{
		GameCenterAsyncGameManager.GameCenterMatchesListUpdated -= GameCenterMatchesUpdated;
	}
	
	private void GameCenterMatchesUpdated()
	{
		List<GKTurnBasedMatch> matches = GameCenterAsyncGameManager.GetAllGameCenterMatches();
		
		int numGamesToPlay = 0;
		
		if (matches != null)
		{
			foreach (GKTurnBasedMatch item in matches)
			{
				// Counts only matches that have not ended and whose current participant is the
				// local player. For example, with three matches, one ended, one on a friend's turn
				// and one on ours, the count is 1.
				if (item != null && item.status != GKTurnBasedMatchStatus.Ended && item.currentParticipant != null && item.currentParticipant.playerId == GameCenterBinding.playerIdentifier())
				{
					numGamesToPlay ++;
				}
			}
		}
		
		SetNotificationNumber(numGamesToPlay);
	}
	
	private void SetNotificationNumber(int a_Amount)
	{		
		// A count of zero hides both the sprite and the number.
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
