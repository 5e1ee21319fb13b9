// Stand-in for Game Center's turn-based matches (GameCenterTurnBasedBinding/Manager, GKTurnBasedMatch): keeps matches and their data in memory for the local player.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public static class GameCenterTurnBasedBinding
{
	public enum MatchmakerChoice { NewMatch, Cancel, Fail }

	// What the player does in the next matchmaker screen (set by a test or the host).
	public static MatchmakerChoice m_MatchmakerChoice = MatchmakerChoice.NewMatch;

	private static List<GKTurnBasedMatch> m_Matches = new List<GKTurnBasedMatch>();
	private static Dictionary<string, byte[]> m_MatchData = new Dictionary<string, byte[]>();
	private static List<string> m_Removed = new List<string>();
	private static string m_CurrentMatchId = null;
	private static int m_NextMatchNumber = 1;

	public static void Reset()
	{
		m_Matches.Clear();
		m_MatchData.Clear();
		m_Removed.Clear();
		m_CurrentMatchId = null;
		m_MatchmakerChoice = MatchmakerChoice.NewMatch;
	}

	public static void loadMatches()
	{
		if (!GameCenterBinding.isPlayerAuthenticated())
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.loadMatchesDidFailEvent, "The local player is not authenticated"));
			return;
		}
		List<GKTurnBasedMatch> matches = new List<GKTurnBasedMatch>();
		foreach (GKTurnBasedMatch match in m_Matches)
		{
			if (!m_Removed.Contains(match.matchId))
			{
				matches.Add(Snapshot(match));
			}
		}
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.loadMatchesDidFinishEvent, matches));
	}

	public static void findMatch(int a_MinPlayers, int a_MaxPlayers, bool a_ShowExistingMatches)
	{
		if (m_MatchmakerChoice == MatchmakerChoice.Cancel)
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerWasCancelledEvent));
			return;
		}
		if (m_MatchmakerChoice == MatchmakerChoice.Fail || !GameCenterBinding.isPlayerAuthenticated())
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerFailedEvent, "The matchmaker failed"));
			return;
		}
		GKTurnBasedMatch match = new GKTurnBasedMatch();
		match.matchId = "GKMatch-" + (m_NextMatchNumber++);
		match.status = GKTurnBasedMatchStatus.Open;
		match.message = string.Empty;
		match.creationDate = DateTime.UtcNow;
		match.participants = new List<GKTurnBasedParticipant>();
		for (int i = 0; i < a_MinPlayers; ++i)
		{
			GKTurnBasedParticipant participant = new GKTurnBasedParticipant();
			participant.playerId = i == 0 ? GameCenterBinding.playerIdentifier() : null;
			participant.status = i == 0 ? GKTurnBasedParticipantStatus.Active : GKTurnBasedParticipantStatus.Matching;
			participant.lastTurnDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			match.participants.Add(participant);
		}
		match.currentParticipant = match.participants[0];
		m_Matches.Add(match);
		m_MatchData[match.matchId] = new byte[0];
		m_CurrentMatchId = match.matchId;
		GKTurnBasedMatch found = Snapshot(match);
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.turnBasedMatchmakerViewControllerDidFindMatchEvent, found));
	}

	public static void changeCurrentMatch(string a_MatchId)
	{
		m_CurrentMatchId = a_MatchId;
		loadMatchData();
	}

	public static void loadMatchData()
	{
		byte[] data;
		if (m_CurrentMatchId == null || !m_MatchData.TryGetValue(m_CurrentMatchId, out data))
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.loadMatchDataFailedEvent, "No such match [" + m_CurrentMatchId + "]"));
			return;
		}
		byte[] copy = (byte[])data.Clone();
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.loadMatchDataEvent, copy));
	}

	public static void participantQuitInTurnWithOutcome(GKTurnBasedMatchOutcome a_Outcome, string[] a_NextPlayerIds, double a_Timeout, string a_NextPlayerId, byte[] a_MatchData)
	{
		GKTurnBasedMatch match = Find(m_CurrentMatchId);
		if (match == null || match.currentParticipant == null || match.currentParticipant.playerId != GameCenterBinding.playerIdentifier())
		{
			Debug.LogWarning("GameCenterTurnBasedBinding: quit in turn while not holding the turn - ignored");
			return;
		}
		GKTurnBasedParticipant me = match.currentParticipant;
		me.matchOutcome = a_Outcome;
		me.lastTurnDate = DateTime.UtcNow;
		m_MatchData[match.matchId] = a_MatchData;
		string next = !string.IsNullOrEmpty(a_NextPlayerId) ? a_NextPlayerId : (a_NextPlayerIds != null && a_NextPlayerIds.Length > 0 ? a_NextPlayerIds[0] : null);
		match.currentParticipant = match.participants.Find(p => p.playerId == next);
		if (!match.participants.Exists(p => p.matchOutcome == GKTurnBasedMatchOutcome.None))
		{
			match.status = GKTurnBasedMatchStatus.Ended;
		}
	}

	public static void participantQuitOutOfTurnWithOutcome(GKTurnBasedMatchOutcome a_Outcome)
	{
		GKTurnBasedMatch match = Find(m_CurrentMatchId);
		GKTurnBasedParticipant me = match == null ? null : match.participants.Find(p => p.playerId == GameCenterBinding.playerIdentifier());
		if (me != null && me.matchOutcome == GKTurnBasedMatchOutcome.None)
		{
			me.matchOutcome = a_Outcome;
		}
	}

	public static void removeMatch(string a_MatchId)
	{
		if (Find(a_MatchId) == null || m_Removed.Contains(a_MatchId))
		{
			ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.removeMatchFailedEvent, "No such match [" + a_MatchId + "]"));
			return;
		}
		m_Removed.Add(a_MatchId);
		ServiceEvents.Post(() => GameCenterManager.Raise(GameCenterTurnBasedManager.removeMatchFinishedEvent));
	}

	private static GKTurnBasedMatch Find(string a_MatchId)
	{
		return m_Matches.Find(m => m.matchId == a_MatchId);
	}

	private static GKTurnBasedMatch Snapshot(GKTurnBasedMatch a_Match)
	{
		return GKTurnBasedMatch.listFromJson(GKTurnBasedMatch.listToJSON(new List<GKTurnBasedMatch> { a_Match }))[0];
	}
}

public static class GameCenterTurnBasedManager
{
	public static Action<GKTurnBasedMatch> handleTurnEventEvent;
	public static Action<GKTurnBasedMatch> handleMatchEndedEvent;
	public static Action<GKTurnBasedMatch> turnBasedMatchmakerViewControllerDidFindMatchEvent;
	public static Action<GKTurnBasedMatch> findMatchProgramaticallyFinishedEvent;
	public static Action<string> turnBasedMatchmakerViewControllerFailedEvent;
	public static Action<string> findMatchProgramaticallyFailedEvent;
	public static Action<string> loadMatchDataFailedEvent;
	public static Action<string> loadMatchesDidFailEvent;
	public static Action<string> removeMatchFailedEvent;
	public static Action turnBasedMatchmakerViewControllerWasCancelledEvent;
	public static Action removeMatchFinishedEvent;
	public static Action<byte[]> loadMatchDataEvent;
	public static Action<List<GKTurnBasedMatch>> loadMatchesDidFinishEvent;
}

public enum GKTurnBasedMatchOutcome { None, Quit, Won, Lost, Tied, First, Second, Third, Fourth }

public enum GKTurnBasedMatchStatus { Unknown, Open, Ended, Matching }

public enum GKTurnBasedParticipantStatus { Unknown, Invited, Declined, Matching, Active, Done }

public class GKTurnBasedParticipant
{
	public string playerId;
	public GKTurnBasedParticipantStatus status;
	public GKTurnBasedMatchOutcome matchOutcome;
	public DateTime lastTurnDate;
}

public class GKTurnBasedMatch
{
	public string matchId;
	public GKTurnBasedMatchStatus status;
	public List<GKTurnBasedParticipant> participants = new List<GKTurnBasedParticipant>();
	public GKTurnBasedParticipant currentParticipant;
	public string message;
	public DateTime creationDate;

	public static string listToJSON(List<GKTurnBasedMatch> a_Matches)
	{
		return JsonConvert.SerializeObject(a_Matches);
	}

	public static List<GKTurnBasedMatch> listFromJson(string a_Json)
	{
		List<GKTurnBasedMatch> matches = JsonConvert.DeserializeObject<List<GKTurnBasedMatch>>(a_Json, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
		return matches ?? new List<GKTurnBasedMatch>();
	}
}
