// Stand-in for the Unity engine's PlayerPrefs: typed values in memory, saved to a file under persistentDataPath; thread-safe.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static readonly object s_Lock = new object();
		static Dictionary<string, object> s_Values;
		static string s_LoadedFrom;

		static string FilePath { get { return Path.Combine(EngineHost.DataPath, "PlayerPrefs.json"); } }

		// the table of the current data folder, read from its file on first use; the file keeps "i:", "f:" or "s:" before each value
		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null && s_LoadedFrom == EngineHost.DataPath)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				s_LoadedFrom = EngineHost.DataPath;
				if (!File.Exists(FilePath))
					return s_Values;
				foreach (KeyValuePair<string, string> pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)))
				{
					string v = pair.Value.Substring(2);
					if (pair.Value[0] == 'i')
						s_Values[pair.Key] = int.Parse(v, CultureInfo.InvariantCulture);
					else if (pair.Value[0] == 'f')
						s_Values[pair.Key] = float.Parse(v, CultureInfo.InvariantCulture);
					else
						s_Values[pair.Key] = v;
				}
				return s_Values;
			}
		}

		static void Write()
		{
			Dictionary<string, string> file = new Dictionary<string, string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				if (pair.Value is int)
					file[pair.Key] = "i:" + ((int)pair.Value).ToString(CultureInfo.InvariantCulture);
				else if (pair.Value is float)
					file[pair.Key] = "f:" + ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture);
				else
					file[pair.Key] = "s:" + pair.Value;
			}
			Directory.CreateDirectory(EngineHost.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file));
		}

		static T Get<T>(string a_Key, T a_Default)
		{
			lock (s_Lock)
			{
				object v;
				return Values.TryGetValue(a_Key, out v) && v is T ? (T)v : a_Default;
			}
		}

		static void Set(string a_Key, object a_Value)
		{
			lock (s_Lock)
			{
				Values[a_Key] = a_Value;
				Write();
			}
		}

		public static int GetInt(string a_Key) { return Get(a_Key, 0); }
		public static int GetInt(string a_Key, int a_Default) { return Get(a_Key, a_Default); }
		public static void SetInt(string a_Key, int a_Value) { Set(a_Key, a_Value); }
		public static float GetFloat(string a_Key) { return Get(a_Key, 0f); }
		public static float GetFloat(string a_Key, float a_Default) { return Get(a_Key, a_Default); }
		public static void SetFloat(string a_Key, float a_Value) { Set(a_Key, a_Value); }
		public static string GetString(string a_Key) { return Get(a_Key, ""); }
		public static string GetString(string a_Key, string a_Default) { return Get(a_Key, a_Default); }
		public static void SetString(string a_Key, string a_Value) { Set(a_Key, a_Value == null ? "" : a_Value); }
		public static bool HasKey(string a_Key) { lock (s_Lock) return Values.ContainsKey(a_Key); }
		public static void Save() { lock (s_Lock) Write(); }

		public static void DeleteKey(string a_Key)
		{
			lock (s_Lock)
			{
				if (Values.Remove(a_Key))
					Write();
			}
		}

		public static void DeleteAll()
		{
			lock (s_Lock)
			{
				Values.Clear();
				if (File.Exists(FilePath))
					File.Delete(FilePath);
			}
		}
	}
}
