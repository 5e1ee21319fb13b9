using UnityEngine;

//Added for JSONFx serialisation/deserialisation (see http://jsonfx.net/)
using JsonFx.Json;

using System;

public class ServerRequestData
{
	public ServerMessageType m_MessageType;
	public string m_RequestString;
	public System.Object m_RequestData;
}
