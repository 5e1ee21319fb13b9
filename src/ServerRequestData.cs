using UnityEngine;

//Added for JSONFx serialisation/deserialisation (see http://jsonfx.net/)
using JsonFx.Json;

public class LeaderboardRetrievalRequest
{
	public JALVIBEXServerCommunication.LeaderboardId[] m_Leaderboards;
	public LeaderboardRetrievalType m_RetrievalType;

	//This is the ID of the user whose friends we're retrieving or who we want to get position around.
	public string m_TargetUserId;

	//This is the maximum number of entries to retrieve in total
	public int m_MaxResults;

	//This is the page number of results that we want to retrieve (for pagination)
	public int m_ResultsPage;

	public string m_Segment1 = "*";
	public string m_Segment2 = "*";
	public string m_Segment3 = "*";

	public string RetrievalTypeString
	{
		get
		{
			switch(m_RetrievalType)
			{
				case LeaderboardRetrievalType.All:
					return "A";
				case LeaderboardRetrievalType.Friends:
					return "F";
				case LeaderboardRetrievalType.GivenUser:
					return "U";
			}
			return "U"; //Assume user
		} 
	}
}

public class EventTrackingRequest
{
	public int m_EventID = -1;
	public string m_EventDataString = string.Empty;


	public bool m_TrackPageView = true;
	public bool m_TrackEvent = true;

	public EventTrackingRequest() {}

	public EventTrackingRequest(int eventID)
	{
		m_EventID = eventID;
	}
}

public class ServerGameListData
{
	public string m_TimeStamp = string.Empty;
	public GameStatus m_GameStatus = GameStatus.All;
	public string m_UserID = string.Empty;
}
