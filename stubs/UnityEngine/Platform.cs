// Stand-in for the Unity engine's SystemInfo, QualitySettings, Handheld and Resources: fixed device data, no-op movies, blank assets.
using System;

namespace UnityEngine
{
	public sealed class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return "a1b2c3d4e5f60718293a4b5c6d7e8f9012345678"; } }
	}

	public sealed class QualitySettings
	{
		public static QualityLevel currentLevel = QualityLevel.Good;
	}

	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string a_Path, Color a_Background, FullScreenMovieControlMode a_Mode) { return true; }
	}

	public sealed class Resources
	{
		public static Object Load(string a_Path) { return Load(a_Path, typeof(Object)); }

		// a blank asset of the asked type, named after the path's last part; GameObjects are prefabs outside the scene
		public static Object Load(string a_Path, Type a_Type)
		{
			string name = a_Path.Substring(a_Path.LastIndexOf('/') + 1);
			if (a_Type == typeof(GameObject))
				return EngineHost.NewPrefab(name);
			if (typeof(Component).IsAssignableFrom(a_Type))
				return EngineHost.NewPrefab(name).AddComponent(a_Type);
			try
			{
				Object o = (Object)Activator.CreateInstance(a_Type, true);
				o.name = name;
				return o;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static T Load<T>(string a_Path) where T : Object { return (T)Load(a_Path, typeof(T)); }
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}
}
