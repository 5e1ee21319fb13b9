/*
 * Holds one queued score lookup: whose scores, which leaderboard, how many failed attempts so far,
 * and the callback that receives the result.
 */
using System;
using System.Collections.Generic;

public class GameCenterScoreRetrievalRequest
{
    public string m_PlayerID;
    public string m_LeaderboardID;
    public int m_AttemptNumber;
    public Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> m_Callback;

    public GameCenterScoreRetrievalRequest()
    {
        m_PlayerID = string.Empty;
        m_LeaderboardID = string.Empty;
        m_AttemptNumber = 0;
        m_Callback = null;
    }

    public GameCenterScoreRetrievalRequest(string a_PlayerID, string a_LeaderboardID, int a_AttemptNumber = 0, Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> a_Callback = null)
    {
        m_PlayerID = a_PlayerID;
        m_LeaderboardID = a_LeaderboardID;
        m_AttemptNumber = a_AttemptNumber;
        m_Callback = a_Callback;
    }

    /// <summary>
    /// The callback gets the request itself and the scores, or null when the manager gives up after
    /// repeated failures; a missing callback is skipped.
    /// </summary>
    public void FireCallback(List<GameCenterScore> a_ScoresRetrieved)
    {
        if (m_Callback != null)
        {
            m_Callback(this, a_ScoresRetrieved);
        }
    }

    /// <summary>
    /// Used in the manager's log warnings.
    /// </summary>
    public override string ToString()
    {
        return "GCID = " + m_PlayerID + " | Leaderboard = " + m_LeaderboardID + " | Attempt #" + m_AttemptNumber;
    }
}
