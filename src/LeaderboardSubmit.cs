// One score to submit to a server leaderboard.
public class LeaderboardSubmit
{
	public JALVIBEXServerCommunication.LeaderboardId m_Leaderboard;
	public int m_Score;
	public string m_Segment1;
	public string m_Segment2;
	public string m_Segment3;
}
