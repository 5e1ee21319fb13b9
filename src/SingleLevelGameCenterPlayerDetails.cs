using UnityEngine;

/// <summary>
/// One row of the score screen's leaderboard list: the player's name, their score and an optional
/// tag (such as "new high score").
/// </summary>
public class SingleLevelGameCenterPlayerDetails : MonoBehaviour
{
	public UILabel m_NameLabel;
	public UILabel m_ScoreLabel;
	public UILabel m_TagLabel;

	public void Initialise(GoogleLeaderboardScore a_Score, bool a_IsMe, string a_Tag)
	{
		SetRow(a_Score.GetScoreHolder().GetDisplayName(), a_Score.GetRawScore().ToString("N0"), a_Tag);
	}

	public void Initialise(GameCenterPlayer a_Player, GameCenterScore a_Score, bool a_IsMe)
	{
		string name = a_Player.displayName;
		if (string.IsNullOrEmpty(name))
		{
			name = string.IsNullOrEmpty(a_Player.alias) ? a_Player.playerId : a_Player.alias;
		}
		SetRow(name, a_Score != null ? a_Score.formattedValue : string.Empty, null);
	}

	public void SetNameTextColor(Color a_Color)
	{
		m_NameLabel.color = a_Color;
	}

	private void SetRow(string a_Name, string a_Score, string a_Tag)
	{
		m_NameLabel.text = a_Name;
		m_ScoreLabel.text = a_Score;
		if (m_TagLabel != null)
		{
			m_TagLabel.text = a_Tag ?? string.Empty;
			m_TagLabel.gameObject.SetActive(!string.IsNullOrEmpty(a_Tag));
		}
	}
}
