using UnityEngine;
using System;
using System.Collections.Generic;

// Drains ServerResponseQueue on the main thread, parses each reply and raises the event for its message type.
public class JALVIBEXServerManager : MonoBehaviour
{
	private static JALVIBEXServerManager m_Instance;

	public static event Action<ServerStateObject, UserDetails> OnUserCreated;
	public static event Action<ServerStateObject, UserDetails> OnUserLogin;
	public static event Action<ServerStateObject, UserDetails> OnUserUpdated;
	public static event Action<ServerStateObject, string, string> OnServerResponseError;
	public static event Action<ServerStateObject, List<UserDetails>> OnFriendSearch;
	public static event Action<ServerStateObject, string> OnFriendAdded;
	public static event Action<ServerStateObject, List<JALVIBEXServerFriendRequest>, FriendRequestAction> OnFriendRequests;
	public static event Action<ServerStateObject, string> OnFriendApproved;
	public static event Action<ServerStateObject, string> OnFriendUpdated;
	public static event Action<ServerStateObject, GameData> OnGameSubmitted;
	public static event Action<ServerStateObject, GameData> OnGameUpdated;
	public static event Action<ServerStateObject, List<GameData>> OnGameList;
	public static event Action<ServerStateObject, LeaderboardSubmit[]> OnLeaderboardSubmit;
	public static event Action<ServerStateObject, LeaderboardEntry[], LeaderboardRetrievalRequest> OnLeaderboardList;

	void Awake()
	{
		if(m_Instance != null && m_Instance != this)
		{
			Destroy(gameObject);
			return;
		}
		m_Instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Update()
	{
		ProcessResponses();
	}

	/// <summary>
	/// Handles every reply queued so far; call it on the main thread.
	/// </summary>
	public static void ProcessResponses()
	{
		ServerResponseQueue.ServerResponse response;
		while((response = ServerResponseQueue.GetNextResponse()) != null)
		{
			try
			{
				Dispatch(response);
			}
			catch(Exception e)
			{
				Debug.LogError("Error handling server reply [" + response.m_Response + "] to " + response.m_SSO + " - " + e);
			}
		}
	}

	private static void Dispatch(ServerResponseQueue.ServerResponse a_Response)
	{
		ServerStateObject sso = a_Response.m_SSO;
		if(a_Response.m_IsError)
		{
			Debug.LogWarning("Server error for " + sso + ": [" + a_Response.m_ErrorMessage + "] - [" + a_Response.m_Response + "].");
			if(OnServerResponseError != null) OnServerResponseError(sso, a_Response.m_Response, a_Response.m_ErrorMessage);
			return;
		}

		string[] split = a_Response.m_Response.Split('|');
		switch(sso.MessageType)
		{
			case ServerMessageType.UserCreate:
				if(OnUserCreated != null) OnUserCreated(sso, ParseUser(split, sso.RequestData as UserDetails));
				break;
			case ServerMessageType.UserLogin:
				if(OnUserLogin != null) OnUserLogin(sso, ParseUser(split, sso.RequestData as UserDetails));
				break;
			case ServerMessageType.UserUpdate:
			case ServerMessageType.UserGetProfile:
				if(OnUserUpdated != null) OnUserUpdated(sso, ParseUser(split, sso.RequestData as UserDetails));
				break;
			case ServerMessageType.FriendSearch:
				List<UserDetails> users = new List<UserDetails>();
				for(int i = 0; i < int.Parse(split[2]); i++)
				{
					users.Add(new UserDetails() { m_UserID = split[4 + i * 4], m_ScreenName = split[5 + i * 4], m_Email = split[6 + i * 4] });
				}
				if(OnFriendSearch != null) OnFriendSearch(sso, users);
				break;
			case ServerMessageType.FriendAdd:
				if(OnFriendAdded != null) OnFriendAdded(sso, (string)sso.RequestData);
				break;
			case ServerMessageType.FriendRequests:
				List<JALVIBEXServerFriendRequest> requests = new List<JALVIBEXServerFriendRequest>();
				for(int i = 0; i < int.Parse(split[2]); i++)
				{
					requests.Add(new JALVIBEXServerFriendRequest() { m_UserID = split[5 + i * 4], m_Status = ParseFriendStatus(split[7 + i * 4]) });
				}
				if(OnFriendRequests != null) OnFriendRequests(sso, requests, (FriendRequestAction)sso.RequestData);
				break;
			case ServerMessageType.FriendApprove:
				if(OnFriendApproved != null) OnFriendApproved(sso, (string)sso.RequestData);
				break;
			case ServerMessageType.FriendUpdate:
				if(OnFriendUpdated != null) OnFriendUpdated(sso, (string)sso.RequestData);
				break;
			case ServerMessageType.GameSubmit:
				GameData submitted = sso.RequestData as GameData ?? new GameData();
				GameData reply = JALVIBEXServerCommunication.ParseGameSubmitResponse(a_Response.m_Response);
				submitted.m_GameID = reply.m_GameID;
				submitted.m_Version = reply.m_Version;
				if(OnGameSubmitted != null) OnGameSubmitted(sso, submitted);
				break;
			case ServerMessageType.GameUpdate:
				if(OnGameUpdated != null) OnGameUpdated(sso, JALVIBEXServerCommunication.ParseGameUpdateResponse(a_Response.m_Response));
				break;
			case ServerMessageType.GameList:
				List<GameData> games = new List<GameData>(JALVIBEXServerCommunication.ParseGameListResponse(a_Response.m_Response));
				if(OnGameList != null) OnGameList(sso, games);
				break;
			case ServerMessageType.LeaderboardSubmit:
				if(OnLeaderboardSubmit != null) OnLeaderboardSubmit(sso, sso.RequestData as LeaderboardSubmit[]);
				break;
			case ServerMessageType.LeaderboardList:
				if(OnLeaderboardList != null) OnLeaderboardList(sso, ParseLeaderboardEntries(split), sso.RequestData as LeaderboardRetrievalRequest);
				break;
			default:
				// Matchmaking, gifts and event tracking have no listeners.
				Debug.Log("Server reply for " + sso + ": [" + a_Response.m_Response + "].");
				break;
		}
	}

	/// <summary>
	/// R|G|userId|screenName|email|deviceId| copied into the request's details (the password stays as sent).
	/// </summary>
	private static UserDetails ParseUser(string[] a_Split, UserDetails a_User)
	{
		UserDetails user = a_User ?? new UserDetails();
		user.m_UserID = a_Split[2];
		user.m_ScreenName = a_Split[3];
		user.m_Email = a_Split[4];
		user.m_DeviceID = a_Split[5];
		return user;
	}

	private static FriendRequestStatus ParseFriendStatus(string a_Status)
	{
		switch(a_Status)
		{
			case "A": return FriendRequestStatus.AcceptedRequest;
			case "P": return FriendRequestStatus.PendingRequest;
			case "N": return FriendRequestStatus.NewFriendRequest;
			case "R": return FriendRequestStatus.RejectedRequest;
			default: return FriendRequestStatus.BlockedFriend;
		}
	}

	/// <summary>
	/// R|G|count| then D|userId|screenName|lbId|score|seg1|seg2|seg3|rank| per entry, read as RetrieveFriendScores reads it.
	/// </summary>
	private static LeaderboardEntry[] ParseLeaderboardEntries(string[] a_Split)
	{
		int lineDataCount = 9;
		LeaderboardEntry[] entries = new LeaderboardEntry[int.Parse(a_Split[2])];
		for(int i = 0; i < entries.Length; i++)
		{
			LeaderboardEntry entry = new LeaderboardEntry();
			entry.m_UserID = a_Split[4 + i * lineDataCount];
			entry.m_ScreenName = a_Split[5 + i * lineDataCount];
			entry.m_Leaderboard = JALVIBEXServerCommunication.GetLeaderboardIdFromString(a_Split[6 + i * lineDataCount]);
			entry.ScoreInt = (int)float.Parse(a_Split[7 + i * lineDataCount]);
			entry.m_Rank = int.Parse(a_Split[11 + i * lineDataCount]);
			entries[i] = entry;
		}
		return entries;
	}
}
