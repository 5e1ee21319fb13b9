// Replacement for JsonFx.Json's JsonWriter/JsonReader: hands the work to Newtonsoft.Json and reads back the boxed types JsonFx gives (int, double, bool, string, int[], Dictionary).
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
	public class JsonWriterSettings
	{
		public bool PrettyPrint { get; set; }
	}

	public class JsonWriter
	{
		StringBuilder m_Output;
		JsonWriterSettings m_Settings;

		public JsonWriter(StringBuilder a_Output, JsonWriterSettings a_Settings)
		{
			m_Output = a_Output;
			m_Settings = a_Settings;
		}

		public void Write(object a_Value)
		{
			Formatting formatting = (m_Settings != null && m_Settings.PrettyPrint) ? Formatting.Indented : Formatting.None;
			m_Output.Append(JsonConvert.SerializeObject(a_Value, formatting));
		}
	}

	public static class JsonReader
	{
		// Malformed text throws, as JsonFx does.
		public static T Deserialize<T>(string a_Json)
		{
			using (JsonTextReader reader = new JsonTextReader(new StringReader(a_Json)))
			{
				reader.DateParseHandling = DateParseHandling.None;
				reader.FloatParseHandling = FloatParseHandling.Double;
				JToken token = JToken.ReadFrom(reader);
				if (reader.Read()) throw new JsonReaderException("Additional text after the JSON value.");
				return (T)ToObject(token);
			}
		}

		static object ToObject(JToken a_Token)
		{
			switch (a_Token.Type)
			{
				case JTokenType.Object:
					Dictionary<string, object> dict = new Dictionary<string, object>();
					foreach (JProperty property in ((JObject)a_Token).Properties())
					{
						dict[property.Name] = ToObject(property.Value);
					}
					return dict;
				case JTokenType.Array:
					JArray array = (JArray)a_Token;
					object[] items = new object[array.Count];
					bool allInts = true;
					for (int i = 0; i < items.Length; i++)
					{
						items[i] = ToObject(array[i]);
						allInts &= items[i] is int;
					}
					if (allInts)
					{
						int[] ints = new int[items.Length];
						for (int i = 0; i < ints.Length; i++) ints[i] = (int)items[i];
						return ints;
					}
					return items;
				case JTokenType.Integer:
					object number = ((JValue)a_Token).Value;
					if (number is long && (long)number >= int.MinValue && (long)number <= int.MaxValue) return (int)(long)number;
					return number;
				case JTokenType.Null:
				case JTokenType.Undefined:
					return null;
				default:
					return ((JValue)a_Token).Value;
			}
		}
	}
}
