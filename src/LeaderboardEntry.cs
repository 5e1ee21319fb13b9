// One ranked score from a server leaderboard.
public class LeaderboardEntry
{
	public string m_UserID;
	public string m_ScreenName;
	public JALVIBEXServerCommunication.LeaderboardId m_Leaderboard;
	public int m_Score;
	public int m_Rank;

	public int ScoreInt
	{
		get { return m_Score; }
		set { m_Score = value; }
	}
}
