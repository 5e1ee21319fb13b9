// The game-server client's objects as the scenes hold them: the server manager (persistent, made by the pre-main-menu scene).
using UnityEngine;

public static class ServerScenes
{
	// For the scPreMainMenu builder: the manager keeps itself across loads (its Awake calls DontDestroyOnLoad).
	public static void AddPersistentServerObjects()
	{
		new GameObject("JALVIBEXServerManager").AddComponent<JALVIBEXServerManager>();
	}
}
