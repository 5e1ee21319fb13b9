/*
 * Holds one queued score submission: target leaderboard, score value and context, failed-attempt
 * count and the completion callback.
 */
using System;

public class GameCenterScoreSubmissionRequest
{
    public string m_LeaderboardID;
    public long m_Value;
    public long m_Context;
    public int m_AttemptNumber;
    public Action<GameCenterScoreSubmissionRequest, bool> m_Callback;

    /// <summary>
    /// Chains to the full constructor, giving an empty leaderboard ID, zero score and context, and
    /// no callback.
    /// </summary>
    public GameCenterScoreSubmissionRequest()
        : this(string.Empty, 0, 0, 0, null)
    {}

    public GameCenterScoreSubmissionRequest(string a_LeaderboardID, long a_Value, long a_Context, int a_AttemptNumber = 0, Action<GameCenterScoreSubmissionRequest, bool> a_Callback = null)
    {
        m_LeaderboardID = a_LeaderboardID;
        m_Value = a_Value;
        m_Context = a_Context;
        m_AttemptNumber = a_AttemptNumber;
        m_Callback = a_Callback;
    }

    /// <summary>
    /// True on a confirmed submission, false when retries run out; a missing callback is skipped.
    /// </summary>
    public void FireCallback(bool a_Success)
    {
        if (m_Callback != null)
        {
            m_Callback(this, a_Success);
        }
    }

    public override string ToString()
    {
        return "Leaderboard [" + m_LeaderboardID + "] - Score [" + m_Value + "] - Attempt #" + m_AttemptNumber;
    }
}
