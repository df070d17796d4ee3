// Stand-in for Unity: UnityEngine.WWW, real HTTP through .NET's HttpClient, done in the background and seen done by the player loop.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		/// <summary>The headless player calls no outside address: every request goes to this address (scheme, host and port) instead of the
		/// one in its URL, keeping the URL's path and query. It is this machine; a test points it at a server it runs here.</summary>
		public static string targetAddress { get; set; } = "http://127.0.0.1:9";

		readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();
		volatile bool m_Done;
		string m_Error;
		string m_Text;
		byte[] m_Bytes;
		Texture2D m_Texture;

		public WWW(string url) : this(url, null, null)
		{
		}

		public WWW(string url, byte[] postData) : this(url, postData, null)
		{
		}

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Target(url));
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> header in headers)
					if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
			Task.Run(() => Send(request));
		}

		public string url { get; private set; }

		public bool isDone
		{
			get { return m_Done; }
		}

		/// <summary>Null on success; otherwise what Unity reports: the host could not be reached, or the status line of an error answer.</summary>
		public string error
		{
			get { return m_Done ? m_Error : null; }
		}

		public string text
		{
			get { return m_Done ? m_Text : null; }
		}

		public byte[] bytes
		{
			get { return m_Done ? m_Bytes : null; }
		}

		/// <summary>The downloaded image: a PNG keeps its size; anything else is Unity's 8x8 placeholder.</summary>
		public Texture2D texture
		{
			get
			{
				if (!m_Done || m_Bytes == null)
					return null;
				if (m_Texture == null)
				{
					bool png = m_Bytes.Length >= 24 && m_Bytes[0] == 0x89 && m_Bytes[1] == (byte)'P' && m_Bytes[2] == (byte)'N' && m_Bytes[3] == (byte)'G';
					m_Texture = png ? new Texture2D(BigEndian(m_Bytes, 16), BigEndian(m_Bytes, 20)) : new Texture2D(8, 8);
					m_Texture.name = "";
				}
				return m_Texture;
			}
		}

		public override bool keepWaiting
		{
			get { return !m_Done; }
		}

		public void Dispose()
		{
			m_Cancel.Cancel();
		}

		public static string EscapeURL(string s)
		{
			return WebUtility.UrlEncode(s);
		}

		static Uri Target(string url)
		{
			Uri original = new Uri(url);
			return new Uri(new Uri(targetAddress), original.PathAndQuery);
		}

		static int BigEndian(byte[] data, int offset)
		{
			return (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await s_Client.SendAsync(request, m_Cancel.Token))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync();
					m_Text = System.Text.Encoding.UTF8.GetString(m_Bytes);
					if (!response.IsSuccessStatusCode)
						m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (HttpRequestException)
			{
				m_Error = "Cannot connect to destination host";
			}
			catch (OperationCanceledException)
			{
				m_Error = "Request aborted";
			}
			m_Done = true;
		}
	}
}
