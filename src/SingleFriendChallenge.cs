using UnityEngine;

/// <summary>
/// One row of the challenge-friends list: the friend's (or my) name and their score on the
/// leaderboard, or a dash when they have none yet.
/// </summary>
public class SingleFriendChallenge : MonoBehaviour
{
	public UILabel m_NameLabel;
	public UILabel m_ScoreLabel;

	public void Initialise(GameCenterPlayer a_Player, GameCenterScore a_Score, bool a_IsMe)
	{
		string name = string.IsNullOrEmpty(a_Player.alias) ? a_Player.displayName : a_Player.alias;
		if (string.IsNullOrEmpty(name))
		{
			name = a_IsMe ? GameCenterBinding.playerAlias() : a_Player.playerId;
		}
		m_NameLabel.text = name;
		m_ScoreLabel.text = (a_Score != null) ? a_Score.formattedValue : "-";
	}
}
