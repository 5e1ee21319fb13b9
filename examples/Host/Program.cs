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
		foreach (string arg in a_Args)
		{
			// "tap:Name" taps the level's ground where Name stands; a name not shown yet is waited for (a level's Finish comes at its end).
			string name = arg.StartsWith("tap:") ? arg.Substring(4) : arg;
			EngineHost.RunUntil(() => EngineHost.Find(name) != null && EngineHost.Find(name).activeInHierarchy, 3000);
			GameObject target = EngineHost.Find(name);
			if (target == null)
			{
				Console.WriteLine("== no object named " + name);
				return 1;
			}
			Console.WriteLine("== " + (name == arg ? "click " : "tap ") + name);
			if (name == arg)
			{
				EngineHost.Click(target);
			}
			else
			{
				Vector3 screen = Camera.main.WorldToScreenPoint(target.transform.position);
				Input.SetMouse(screen, true);
				EngineHost.Step();
				Input.SetMouse(screen, false);
			}
			EngineHost.RunSeconds(3.0f);
			Console.WriteLine("== scene: " + Application.loadedLevelName);
			if (GameControl.gameControl != null)
			{
				Console.WriteLine("== level: lives " + GameControl.GetPlayerLife() + ", towers " + UnitTower.s_Built.Count + ", enemies on the path " + string.Join(" ", UnitCreep.s_Active.ConvertAll(c => c.UnitName)));
			}
		}
		return Application.loadedLevelName == Constants.SCENE_MAIN_MENU || a_Args.Length > 0 ? 0 : 1;
	}
}
