using UnityEngine;

//Added for JSONFx serialisation/deserialisation (see http://jsonfx.net/)
using JsonFx.Json;

using System;

public enum ServerMessageType
{
	LoadCache,
	Login,
	Register,
	GetGameList,
	GetGame,
	SaveGame,
	HostGame,
	FindNewOpponent,
	Pass,
	Forfeit,
	RetrieveLeaderboard,
	GetExitPopup,
	EventTracking,
	FriendRequest,
	FriendResponse,
	DebugLog,
	ScreenView,
	GetSettingsMessage,
	Max
}

public class ServerRequestData
{
	public ServerMessageType m_MessageType;
	public string m_RequestString;
	public System.Object m_RequestData;
}
