// The host example: plays Unity's part. It registers the scene builders, loads scPreMainMenu, runs
// frames until the main menu is up, then clicks the objects named on the command line, in order
// ("tap:Name" taps the screen where the named object shows, as a finger on the level would).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] a_Args)
	{
		SceneBuilders.RegisterAll();
		EngineHost.LoadScene(Constants.SCENE_PRE_MAIN_MENU);
		EngineHost.RunUntil(() => Application.loadedLevelName == Constants.SCENE_MAIN_MENU, 300);
		EngineHost.RunFrames(30);
		Console.WriteLine("== scene: " + Application.loadedLevelName);
		foreach (string name in a_Args)
		{
			bool tap = name.StartsWith("tap:");
			GameObject target = EngineHost.Find(tap ? name.Substring(4) : name);
			if (target == null)
			{
				Console.WriteLine("== no object named " + name);
				return 1;
			}
			Console.WriteLine("== click " + name);
			if (tap)
				Tap(target.transform.position);
			else
				EngineHost.Click(target);
			EngineHost.RunSeconds(3.0f);
			Console.WriteLine("== scene: " + Application.loadedLevelName);
		}
		return Application.loadedLevelName == Constants.SCENE_MAIN_MENU || a_Args.Length > 0 ? 0 : 1;
	}

	// Taps the screen where a world position shows through the main camera.
	public static void Tap(Vector3 a_World)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(a_World);
		Input.SetMouse(screen, true);
		EngineHost.Step();
		Input.SetMouse(screen, false);
		EngineHost.Step();
	}
}
