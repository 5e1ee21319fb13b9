// The host example: plays Unity's part. It registers the scene builders, loads scPreMainMenu, runs
// frames until the main menu is up, then clicks the objects named on the command line, in order.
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
			GameObject target = EngineHost.Find(name);
			if (target == null)
			{
				Console.WriteLine("== no object named " + name);
				return 1;
			}
			Console.WriteLine("== click " + name);
			EngineHost.Click(target);
			EngineHost.RunSeconds(3.0f);
			Console.WriteLine("== scene: " + Application.loadedLevelName);
		}
		return Application.loadedLevelName == Constants.SCENE_MAIN_MENU || a_Args.Length > 0 ? 0 : 1;
	}
}
