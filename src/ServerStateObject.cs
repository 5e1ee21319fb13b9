using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

// One request to the game server, kept from the send to the event that answers it (callers compare it by reference).
public class ServerStateObject
{
	public byte[] m_BytesToSend;
	public Socket m_Socket;
	public NetworkStream m_NetworkStream;
	public byte[] m_Buffer = new byte[1024];
	public List<byte> m_AllBytesReceived = new List<byte>();
	public StringBuilder m_StringBuilder = new StringBuilder();

	public ServerMessageType MessageType { get; set; }
	public string RequestString { get; set; }
	public object RequestData { get; set; }

	public override string ToString()
	{
		return "(ServerStateObject - " + MessageType + ")";
	}
}
