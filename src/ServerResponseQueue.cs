using System.Collections.Generic;

// Carries the server's replies from the socket threads to the main thread, first in first out.
public static class ServerResponseQueue
{
	public class ServerResponse
	{
		public ServerStateObject m_SSO;
		public string m_Response;
		public string m_ErrorMessage;
		public bool m_IsError;
	}

	private static Queue<ServerResponse> m_Responses = new Queue<ServerResponse>();

	public static void AddNewServerResponse(ServerStateObject a_SSO, string a_Response)
	{
		Add(new ServerResponse() { m_SSO = a_SSO, m_Response = a_Response });
	}

	public static void AddNewServerResponseError(ServerStateObject a_SSO, string a_Response, string a_ErrorMessage)
	{
		Add(new ServerResponse() { m_SSO = a_SSO, m_Response = a_Response, m_ErrorMessage = a_ErrorMessage, m_IsError = true });
	}

	private static void Add(ServerResponse a_Response)
	{
		lock(m_Responses)
		{
			m_Responses.Enqueue(a_Response);
		}
	}

	public static ServerResponse GetNextResponse()
	{
		lock(m_Responses)
		{
			return m_Responses.Count > 0 ? m_Responses.Dequeue() : null;
		}
	}
}
