// The host example: plays Unity's part. It registers the scene builders, loads scPreMainMenu, runs
// frames until the main menu is up, then acts on the command line's arguments, in order: a registered
// scene's name loads it, `key:Escape` presses a key for a frame, `tap:Name` taps a level's ground where
// Name stands, `Name=text` types into the named input, an object's name (once it shows) clicks it, and
// any other text clicks the GUI button of that label.
using System;
using System.Diagnostics;
using System.Threading;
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
			Console.WriteLine("== " + arg);
			if (!Act(arg))
			{
				Console.WriteLine("== nothing shown to click, type or press for " + arg);
				return 1;
			}
			Run(3.0f, () => false);
			Console.WriteLine("== scene: " + Application.loadedLevelName);
			if (GameControl.gameControl != null)
			{
				Console.WriteLine("== level: lives " + GameControl.GetPlayerLife() + ", towers " + UnitTower.s_Built.Count + ", enemies on the path " + string.Join(" ", UnitCreep.s_Active.ConvertAll(c => c.UnitName)));
				foreach (string title in new[] { "GameCompletePanel/Victory", "GameCompletePanel/Failure" })
				{
					GameObject shown = EngineHost.Find(title);
					if (shown != null && shown.activeInHierarchy)
						Console.WriteLine("== end-of-game title: " + shown.name + ", alpha " + shown.GetComponent<UILabel>().alpha);
				}
			}
			LevelMusicManager music = scrAudioSequencer.Instance != null ? scrAudioSequencer.Instance.mm : null;
			if (music != null && music.m_MusicSource.isPlaying)
			{
				Console.WriteLine("== music: " + music.audioTag + ", volume " + music.m_MusicSource.volume);
			}
		}
		return Application.loadedLevelName == Constants.SCENE_MAIN_MENU || a_Args.Length > 0 ? 0 : 1;
	}

	// Runs frames for up to a_Seconds of game time, no faster than ten times real time, so that the servers'
	// answers come in as a player would see them.
	static void Run(float a_Seconds, Func<bool> a_Until)
	{
		Stopwatch watch = Stopwatch.StartNew();
		for (int frame = 1; frame * EngineHost.FrameStep <= a_Seconds && !a_Until(); frame++)
		{
			EngineHost.Step();
			int ahead = (int)(frame * EngineHost.FrameStep * 100) - (int)watch.ElapsedMilliseconds;
			if (ahead > 0)
				Thread.Sleep(ahead);
		}
	}

	static bool Act(string a_Arg)
	{
		if (EngineHost.HasScene(a_Arg))
		{
			EngineHost.LoadScene(a_Arg);
			return true;
		}
		KeyCode key;
		if (a_Arg.StartsWith("key:") && Enum.TryParse(a_Arg.Substring(4), out key))
		{
			Input.SetKey(key, true);
			EngineHost.Step();
			Input.SetKey(key, false);
			return true;
		}
		bool tap = a_Arg.StartsWith("tap:");
		int equals = a_Arg.IndexOf('=');
		GameObject target = EngineHost.Find(tap ? a_Arg.Substring(4) : equals > 0 ? a_Arg.Substring(0, equals) : a_Arg);
		if (target == null)
			return EngineHost.ClickGUI(a_Arg);
		// as a player waits for a button to show before tapping it
		Run(100.0f, () => target.activeInHierarchy);
		if (!target.activeInHierarchy)
			return false;
		if (tap)
			Tap(target.transform.position);
		else if (equals < 0)
			EngineHost.Click(target);
		else if (target.GetComponent<UIInput>() != null)
			target.GetComponent<UIInput>().text = a_Arg.Substring(equals + 1);
		else
			return false;
		return true;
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
