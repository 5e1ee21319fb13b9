// Stand-in for the game's online server, transport: one request per TCP connection, RC2 (or plain text) both ways.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using JALVIBEXCoreLib;

public class GameServer
{
	public const string EncryptionKey = "ENCRYPTION_KEY_PLACEHOLDER";

	public int Port { get; private set; }
	public GameServerState State { get; private set; }

	TcpListener m_Listener;
	volatile bool m_Running = true;

	public GameServer(int a_Port)
	{
		State = new GameServerState();
		m_Listener = new TcpListener(IPAddress.Loopback, a_Port);
		m_Listener.Start();
		Port = ((IPEndPoint)m_Listener.LocalEndpoint).Port;
		Thread thread = new Thread(AcceptLoop);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		m_Running = false;
		m_Listener.Stop();
	}

	void AcceptLoop()
	{
		while (m_Running)
		{
			Socket socket;
			try
			{
				socket = m_Listener.AcceptSocket();
			}
			catch (Exception)
			{
				return;
			}
			ThreadPool.QueueUserWorkItem(delegate { Serve(socket); });
		}
	}

	void Serve(Socket a_Socket)
	{
		try
		{
			RC2EncryptDecrypt rc2 = new RC2EncryptDecrypt(EncryptionKey);
			bool encrypted;
			string request = ReadRequest(a_Socket, rc2, out encrypted);
			if (request != null)
			{
				string reply = State.Handle(request);
				StandInServer.Log("<< " + request + "\n>> " + reply);
				byte[] bytes = encrypted ? rc2.encrypt(reply) : Encoding.ASCII.GetBytes(reply);
				a_Socket.Send(bytes);
			}
			a_Socket.Shutdown(SocketShutdown.Both);
		}
		catch (Exception e)
		{
			StandInServer.Log("connection failed: " + e.Message);
		}
		finally
		{
			a_Socket.Close();
		}
	}

	// The client sends no end marker: a request is complete once its bytes decrypt cleanly to text ending
	// in '|' (or, unencrypted, are printable text ending in '|'); otherwise what came before 1.5 s of silence.
	static string ReadRequest(Socket a_Socket, RC2EncryptDecrypt a_Rc2, out bool a_Encrypted)
	{
		a_Encrypted = true;
		List<byte> all = new List<byte>();
		byte[] buffer = new byte[1024];
		a_Socket.ReceiveTimeout = 1500;
		while (true)
		{
			int read;
			try
			{
				read = a_Socket.Receive(buffer);
			}
			catch (SocketException)
			{
				read = 0;
			}
			for (int i = 0; i < read; i++)
			{
				all.Add(buffer[i]);
			}

			byte[] bytes = all.ToArray();
			string text = a_Rc2.convertToString(a_Rc2.decrypt(bytes));
			if (text.EndsWith("|"))
			{
				return text;
			}
			if (IsPlainRequest(bytes))
			{
				a_Encrypted = false;
				return Encoding.ASCII.GetString(bytes);
			}
			if (read == 0)
			{
				// Nothing whole arrived: answer garbage as plain text, close on silence.
				a_Encrypted = false;
				return bytes.Length > 0 ? Encoding.ASCII.GetString(bytes) : null;
			}
		}
	}

	static bool IsPlainRequest(byte[] a_Bytes)
	{
		if (a_Bytes.Length == 0 || a_Bytes[a_Bytes.Length - 1] != (byte)'|')
		{
			return false;
		}
		foreach (byte b in a_Bytes)
		{
			if (b < 0x20 || b > 0x7E)
			{
				return false;
			}
		}
		return true;
	}
}
