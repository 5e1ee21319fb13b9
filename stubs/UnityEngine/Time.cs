// Stand-in for the Unity engine's Time: a simulated clock advanced by a fixed unscaled step per frame, readable from any thread.
namespace UnityEngine
{
	public sealed class Time
	{
		static readonly object s_Lock = new object();
		internal static double s_Time;          // scaled game time
		internal static double s_Unscaled;      // unscaled time since start
		internal static double s_LevelLoadTime;
		internal static int s_FrameCount;
		static float s_TimeScale = 1f;

		internal static void Reset()
		{
			lock (s_Lock)
			{
				s_Time = s_Unscaled = s_LevelLoadTime = 0;
				s_FrameCount = 0;
				s_TimeScale = 1f;
			}
		}

		internal static void Advance()
		{
			lock (s_Lock)
			{
				s_FrameCount++;
				s_Unscaled += EngineHost.FrameStep;
				s_Time += EngineHost.FrameStep * s_TimeScale;
			}
		}

		internal static void LevelLoaded() { lock (s_Lock) s_LevelLoadTime = s_Time; }

		public static float time { get { lock (s_Lock) return (float)s_Time; } }
		public static float timeSinceLevelLoad { get { lock (s_Lock) return (float)(s_Time - s_LevelLoadTime); } }
		public static float deltaTime { get { lock (s_Lock) return EngineHost.FrameStep * s_TimeScale; } }
		public static float unscaledDeltaTime { get { return EngineHost.FrameStep; } }
		public static float unscaledTime { get { lock (s_Lock) return (float)s_Unscaled; } }
		public static float realtimeSinceStartup { get { lock (s_Lock) return (float)s_Unscaled; } }
		public static int frameCount { get { lock (s_Lock) return s_FrameCount; } }
		public static float timeScale
		{
			get { lock (s_Lock) return s_TimeScale; }
			set { lock (s_Lock) s_TimeScale = value < 0f ? 0f : value; }
		}
	}
}
