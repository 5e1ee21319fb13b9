/*
 * Queues Game Center score lookups and score submissions so that at most one of each is in flight.
 * Public static calls add a request and start it if nothing is current; the binding's success or
 * failure callback then settles the current request, fires its callback and the static events, and
 * starts the next. Failed requests go to the back of the queue until they have been tried
 * MAX_RETRIES times. The queues are static, but binding callbacks are handled only while an
 * instance of this component is enabled, so one must be active for the queues to advance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameCenterScoreRetrievalManager : MonoBehaviour
{
    /// <summary>
    /// Request whose lookup has been sent to the binding and not yet answered; null means idle,
    /// which lets the next enqueue start at once.
    /// </summary>
    private static GameCenterScoreRetrievalRequest m_CurrentRetrievalRequest = null;
    private static List<GameCenterScoreRetrievalRequest> m_GameCenterScoreRetrievalQueue = new List<GameCenterScoreRetrievalRequest>();

    private static GameCenterScoreSubmissionRequest m_CurrentSubmissionRequest = null;
    private static List<GameCenterScoreSubmissionRequest> m_GameCenterScoreSubmissionQueue = new List<GameCenterScoreSubmissionRequest>();

    public static event Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> GameCenterScoresReceived; // Doesn't guarantee scores retrieved were for that player
    public static event Action<GameCenterScoreSubmissionRequest> GameCenterScoreSubmitted; // Doesn't guarantee scores submitted were for that player

    private static void GameCenterScoresReceivedEvent(GameCenterScoreRetrievalRequest a_Request, List<GameCenterScore> a_Scores)
    {
        if (GameCenterScoresReceived != null)
        {
            GameCenterScoresReceived(a_Request, a_Scores);
        }
    }

    private static void GameCenterScoreSubmittedEvent(GameCenterScoreSubmissionRequest a_Request)
    {
        if (GameCenterScoreSubmitted != null)
        {
            GameCenterScoreSubmitted(a_Request);
        }
    }

    #region Unity Methods

    void OnEnable()
    {
        GameCenterManager.scoresForPlayerIdLoaded += ScoresForPlayerIDLoaded;
        GameCenterManager.retrieveScoresForPlayerIdFailed += RetrieveScoresForPlayerIDFailed;
        GameCenterManager.reportScoreFinished += ReportScoreFinished;
        GameCenterManager.reportScoreFailed += ReportScoreFailed;
    }

    void OnDisable()
    {
        GameCenterManager.scoresForPlayerIdLoaded -= ScoresForPlayerIDLoaded;
        GameCenterManager.retrieveScoresForPlayerIdFailed -= RetrieveScoresForPlayerIDFailed;
        GameCenterManager.reportScoreFinished -= ReportScoreFinished;
        GameCenterManager.reportScoreFailed -= ReportScoreFailed;
    }

    #endregion

    #region Score Retrieval

    /// <summary>
    /// Shared by lookups and submissions. Attempts start at 0 and are counted on failure, so the
    /// fifth failure reaches 5 and gives up: five calls in total.
    /// </summary>
    private const int MAX_RETRIES = 5;

    /// <summary>
    /// Success path: the result is matched to whatever request is current, since the binding
    /// callback carries only the scores.
    /// </summary>
    void ScoresForPlayerIDLoaded(List<GameCenterScore> a_Scores)
    {
        if (m_CurrentRetrievalRequest != null)
        {
            // Add the queried score to the GCID for caching
            GameCenterAsyncRankingManager.AddNewGCIDScoresRetrieved(m_CurrentRetrievalRequest.m_PlayerID);

            // Then fire the callback
            m_CurrentRetrievalRequest.FireCallback(a_Scores);                 
        }     

        GameCenterScoresReceivedEvent(m_CurrentRetrievalRequest, a_Scores);

        m_CurrentRetrievalRequest = null;

        ProcessNextRequestItemInQueue();
    }

    /// <summary>
    /// Failure path: the request is either retried or given up on, in which case its callback gets
    /// null instead of scores.
    /// </summary>
    void RetrieveScoresForPlayerIDFailed(string a_Error)
    {
        Debug.LogWarning("Retrieve scores for request [" + m_CurrentRetrievalRequest + "] just failed with error [" + a_Error + "].");

        if (m_CurrentRetrievalRequest != null)
        {
            ++m_CurrentRetrievalRequest.m_AttemptNumber;
            if (m_CurrentRetrievalRequest.m_AttemptNumber >= MAX_RETRIES)
            {
                Debug.LogWarning("Just hit max number of retries for [" + m_CurrentRetrievalRequest + "] - giving up!");
                m_CurrentRetrievalRequest.FireCallback(null);
            }
            else
            {
                m_GameCenterScoreRetrievalQueue.Add(m_CurrentRetrievalRequest);
            }
        }

        m_CurrentRetrievalRequest = null;
        // Because the current request was cleared first, listeners of the event get a null request
        // and null scores on every failure.
        GameCenterScoresReceivedEvent(m_CurrentRetrievalRequest, null);

        ProcessNextRequestItemInQueue();
    }

    /// <summary>
    /// A high-priority request goes to the front of the queue but does not interrupt a lookup
    /// already in flight; it runs next.
    /// </summary>
    public static void RetrieveGameCenterScoresForPlayer(string a_PlayerID, string a_LeaderboardID = null, Action<GameCenterScoreRetrievalRequest, List<GameCenterScore>> a_Callback = null, bool a_HighPriority = false)
    {
        GameCenterScoreRetrievalRequest newRetrievalItem = new GameCenterScoreRetrievalRequest(a_PlayerID, a_LeaderboardID, 0, a_Callback);

        if (a_HighPriority)
        {
            m_GameCenterScoreRetrievalQueue.Insert(0, newRetrievalItem);
        }
        else
        {
            m_GameCenterScoreRetrievalQueue.Add(newRetrievalItem);
        }

        // If a lookup is already running, the new request waits until that one's success or
        // failure callback starts the next.
        if (m_CurrentRetrievalRequest == null)
        {
            ProcessNextRequestItemInQueue();
        }
    }

    /// <summary>
    /// Takes the head of the queue as the current request and sends it; an empty queue leaves the
    /// current request untouched.
    /// </summary>
    private static void ProcessNextRequestItemInQueue()
    {
        if (m_GameCenterScoreRetrievalQueue.Count > 0)
        {
            m_CurrentRetrievalRequest = m_GameCenterScoreRetrievalQueue[0];
            m_GameCenterScoreRetrievalQueue.RemoveAt(0);

            if (string.IsNullOrEmpty(m_CurrentRetrievalRequest.m_LeaderboardID))
            {
                GameCenterBinding.retrieveScoresForPlayerId(m_CurrentRetrievalRequest.m_PlayerID);
            }
            else
            {
                GameCenterBinding.retrieveScoresForPlayerId(m_CurrentRetrievalRequest.m_PlayerID, m_CurrentRetrievalRequest.m_LeaderboardID);
            }
        }
    }
    #endregion

    #region Submitting scores

    void ReportScoreFinished(string a_LeaderboardID)
    {
        Debug.Log("Just successfully submitted request [" + m_CurrentSubmissionRequest + "] to leaderboard [" + a_LeaderboardID + "].");

        m_CurrentSubmissionRequest.FireCallback(true);
        GameCenterScoreSubmittedEvent(m_CurrentSubmissionRequest);

        m_CurrentSubmissionRequest = null;

        ProcessNextSubmitItemInQueue();
    }

    void ReportScoreFailed(string a_Error)
    {
        Debug.LogWarning("Report score for request [" + m_CurrentSubmissionRequest + "] just failed with error [" + a_Error + "].");

        // Retry counting mirrors lookups: on failure the attempt number rises and the request is
        // requeued at the back until it reaches MAX_RETRIES, when its callback gets false.
        ++m_CurrentSubmissionRequest.m_AttemptNumber;
        if (m_CurrentSubmissionRequest.m_AttemptNumber >= MAX_RETRIES)
        {
            Debug.LogWarning("Just hit max number of retries for [" + m_CurrentSubmissionRequest + "] - giving up!");
            m_CurrentSubmissionRequest.FireCallback(false);
        }
        else
        {
            m_GameCenterScoreSubmissionQueue.Add(m_CurrentSubmissionRequest);
        }

        // The submitted event fires after every failure too, whether the request was requeued or
        // abandoned, so listeners cannot treat it as a success.
        GameCenterScoreSubmittedEvent(m_CurrentSubmissionRequest);

        m_CurrentSubmissionRequest = null;

        ProcessNextSubmitItemInQueue();
    }

    /// <summary>
    /// A negative value or context is clamped to 0, so -3 is submitted as 0; submissions always
    /// join the back of the queue.
    /// </summary>
    public static void ReportGameCenterScore(string a_LeaderboardID, long a_Value, long a_Context, Action<GameCenterScoreSubmissionRequest, bool> a_Callback = null)
    {
        // Error handling for server
        if (a_Value < 0)
        {
            a_Value = 0;
        }
        if (a_Context < 0)
        {
            a_Context = 0;
        }

        GameCenterScoreSubmissionRequest newSubmissionRequest = new GameCenterScoreSubmissionRequest(a_LeaderboardID, a_Value, a_Context, 0, a_Callback);

        m_GameCenterScoreSubmissionQueue.Add(newSubmissionRequest);
        if (m_CurrentSubmissionRequest == null)
        {
            ProcessNextSubmitItemInQueue();
        }
    }

    private static void ProcessNextSubmitItemInQueue()
    {
        if (m_GameCenterScoreSubmissionQueue.Count > 0)
        {
            m_CurrentSubmissionRequest = m_GameCenterScoreSubmissionQueue[0];
            m_GameCenterScoreSubmissionQueue.RemoveAt(0);

            GameCenterBinding.reportScore(m_CurrentSubmissionRequest.m_Value, m_CurrentSubmissionRequest.m_Context, m_CurrentSubmissionRequest.m_LeaderboardID);
        }
    }
    
    #endregion
}
