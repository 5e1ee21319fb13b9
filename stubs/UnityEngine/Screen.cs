// Stand-in for the Unity engine's Screen: a fixed 960x640 landscape display.
namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Screen
	{
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}
}
