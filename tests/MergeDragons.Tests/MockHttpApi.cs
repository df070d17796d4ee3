using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;

namespace MergeDragons.Tests
{
	/// <summary>A mock of a service's HTTP API on this machine, to which WWW sends the game's requests while it runs; it answers each
	/// path with the given status and body, and keeps the requests it got.</summary>
	public sealed class MockHttpApi : IDisposable
	{
		readonly HttpListener m_Listener = new HttpListener();
		readonly string m_PreviousTarget = WWW.targetAddress;
		readonly Dictionary<string, KeyValuePair<int, string>> m_Answers = new Dictionary<string, KeyValuePair<int, string>>();
		public readonly List<string> Requests = new List<string>();

		public MockHttpApi()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			m_Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			m_Listener.Start();
			WWW.targetAddress = "http://127.0.0.1:" + port;
			new Thread(Serve) { IsBackground = true }.Start();
		}

		/// <summary>Answers the path with the status and body; a path with no answer is never answered.</summary>
		public void Answer(string path, int status, string body)
		{
			lock (m_Answers)
				m_Answers[path] = new KeyValuePair<int, string>(status, body);
		}

		void Serve()
		{
			while (m_Listener.IsListening)
			{
				HttpListenerContext context;
				try
				{
					context = m_Listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				KeyValuePair<int, string> answer;
				bool answered;
				lock (m_Answers)
				{
					Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + body);
					answered = m_Answers.TryGetValue(context.Request.Url.AbsolutePath, out answer);
				}
				if (!answered)
					continue;
				byte[] bytes = Encoding.UTF8.GetBytes(answer.Value);
				context.Response.StatusCode = answer.Key;
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		public void Dispose()
		{
			WWW.targetAddress = m_PreviousTarget;
			m_Listener.Close();
		}

		/// <summary>Steps the player loop until the condition holds (at most ten seconds of this machine's time).</summary>
		public static void StepUntil(Func<bool> condition)
		{
			for (int i = 0; i < 2000 && !condition(); i++)
			{
				PlayerLoop.Step();
				Thread.Sleep(5);
			}
		}
	}
}
