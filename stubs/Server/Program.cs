// Stand-in for the game's online server: runs the game server (TCP) and the inventory web API (HTTP) until stopped.
using System;
using System.Threading;

public static class ServerProgram
{
	// Usage: Server [--port 54321] [--http-port 54380] [--hash-secret TEXT]
	public static void Main(string[] a_Args)
	{
		int tcpPort = 54321;
		int httpPort = 54380;
		for (int i = 0; i + 1 < a_Args.Length; i += 2)
		{
			if (a_Args[i] == "--port") tcpPort = int.Parse(a_Args[i + 1]);
			else if (a_Args[i] == "--http-port") httpPort = int.Parse(a_Args[i + 1]);
			else if (a_Args[i] == "--hash-secret") InventoryServer.HashSecret = a_Args[i + 1];
		}

		StandInServer.Verbose = true;
		StandInServer.Start(tcpPort, httpPort);
		Console.WriteLine("Game server on 127.0.0.1:" + StandInServer.TcpPort + ", inventory API on http://127.0.0.1:" + StandInServer.HttpPort + "/");

		ManualResetEvent stop = new ManualResetEvent(false);
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
		AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
		stop.WaitOne();
		StandInServer.Stop();
	}
}
