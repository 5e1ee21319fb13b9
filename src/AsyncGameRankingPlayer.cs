/*
 * Holds one participant's identifier, match outcome and stored rating for pairwise rating
 * comparison; ToString formats them for logging.
 */
using UnityEngine;

public class AsyncGameRankingPlayer
{
	public string 					m_PlayerGameCenterID;
	public GKTurnBasedMatchOutcome 	m_PlayerOutcome;
	public long 					m_PlayerRanking;
	
	public override string ToString ()
	{
		return "ASYNC Player [" + m_PlayerGameCenterID + " - " + m_PlayerOutcome + " - " + m_PlayerRanking + "].";		
	}
}
