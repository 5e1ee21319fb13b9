// Stand-in for the Unity engine's WWW and WWWForm: real HTTP GET/POST through HttpClient; isDone turns true when the answer (or error) is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string a_Name, string a_Value) { m_Fields.Add(new KeyValuePair<string, string>(a_Name, a_Value)); }
		public void AddField(string a_Name, int a_Value) { AddField(a_Name, a_Value.ToString()); }

		public byte[] data
		{
			get
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> f in m_Fields)
					sb.Append(sb.Length > 0 ? "&" : "").Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public sealed class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();
		readonly string m_Url;
		readonly Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;

		public WWW(string a_Url) : this(a_Url, (byte[])null) { }
		public WWW(string a_Url, WWWForm a_Form) : this(a_Url, a_Form.data) { }

		public WWW(string a_Url, byte[] a_PostData)
		{
			m_Url = a_Url;
			m_Task = Run(a_PostData);
		}

		async Task Run(byte[] a_PostData)
		{
			try
			{
				HttpResponseMessage response;
				if (a_PostData == null)
					response = await s_Client.GetAsync(m_Url).ConfigureAwait(false);
				else
				{
					ByteArrayContent content = new ByteArrayContent(a_PostData);
					content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
					response = await s_Client.PostAsync(m_Url, content).ConfigureAwait(false);
				}
				byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				lock (this)
				{
					m_Bytes = body;
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				lock (this)
					m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
			m_Done = true;
		}

		// a coroutine waiting on this lets up to one frame of real time pass per frame
		internal void WaitAFrame()
		{
			if (!m_Done)
				m_Task.Wait(TimeSpan.FromSeconds(EngineHost.FrameStep));
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public string error { get { lock (this) return m_Error; } }
		public byte[] bytes { get { lock (this) return m_Bytes; } }
		public string text { get { lock (this) return Encoding.UTF8.GetString(m_Bytes); } }
		public void Dispose() { }

		public static string EscapeURL(string a_S) { return Uri.EscapeDataString(a_S == null ? "" : a_S).Replace("%20", "+"); }
	}
}
