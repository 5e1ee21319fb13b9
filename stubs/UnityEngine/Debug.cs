// Stand-in for the Unity engine's Debug: thread-safe lines into EngineHost.Log, echoed to the console unless EngineHost.Quiet.
using System;

namespace UnityEngine
{
	public sealed class Debug
	{
		// a release player build
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object a_Message) { Write("", a_Message, LogType.Log); }
		public static void Log(object a_Message, Object a_Context) { Write("", a_Message, LogType.Log); }
		public static void LogWarning(object a_Message) { Write("Warning: ", a_Message, LogType.Warning); }
		public static void LogWarning(object a_Message, Object a_Context) { Write("Warning: ", a_Message, LogType.Warning); }
		public static void LogError(object a_Message) { Write("Error: ", a_Message, LogType.Error); }
		public static void LogError(object a_Message, Object a_Context) { Write("Error: ", a_Message, LogType.Error); }
		public static void LogException(Exception a_Exception) { Write("Exception: ", a_Exception, LogType.Exception); }
		public static void LogException(Exception a_Exception, Object a_Context) { Write("Exception: ", a_Exception, LogType.Exception); }

		static void Write(string a_Prefix, object a_Message, LogType a_Type)
		{
			string text = a_Message == null ? "Null" : a_Message.ToString();
			lock (EngineHost.Log)
			{
				EngineHost.Log.Add(a_Prefix + text);
				if (!EngineHost.Quiet)
					Console.WriteLine(a_Prefix + text);
			}
			Application.RaiseLog(text, a_Type);
		}
	}
}
