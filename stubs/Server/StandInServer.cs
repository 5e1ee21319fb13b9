// Stand-in for the game's online server: starts and stops its two listeners in this process (for tests and Program).
using System;

public static class StandInServer
{
	public static bool Verbose;
	public static int TcpPort { get { return s_Game == null ? -1 : s_Game.Port; } }
	public static int HttpPort { get { return s_Inventory == null ? -1 : s_Inventory.Port; } }
	public static GameServerState GameState { get { return s_Game == null ? null : s_Game.State; } }
	public static InventoryServer Inventory { get { return s_Inventory; } }

	static GameServer s_Game;
	static InventoryServer s_Inventory;

	// A port of 0 takes a free one (read it back from TcpPort/HttpPort); a negative port leaves that part off.
	// Each Start begins with empty state.
	public static void Start(int a_TcpPort, int a_HttpPort)
	{
		Stop();
		if (a_TcpPort >= 0) s_Game = new GameServer(a_TcpPort);
		if (a_HttpPort >= 0) s_Inventory = new InventoryServer(a_HttpPort);
	}

	public static void Stop()
	{
		if (s_Game != null) s_Game.Stop();
		if (s_Inventory != null) s_Inventory.Stop();
		s_Game = null;
		s_Inventory = null;
	}

	internal static void Log(string a_Line)
	{
		if (Verbose) Console.WriteLine(a_Line);
	}
}
