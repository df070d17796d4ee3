// Stand-in for GameSparks: GS, the SDK's connection to the game's server, which is not reachable here unless the save folder
// holds GameSparks.json, the answers a run gives it: by request (a LogEventRequest's event key, or the request's type
// without its dot), the response data the game reads. With it, the server is available and its player signed in.
using System;
using System.Collections.Generic;
using System.IO;
using Facebook.MiniJSON;
using UnityEngine;

namespace GameSparks.Core
{
	public static class GS
	{
		static readonly GSInstance s_Instance = new GSInstance();

		static Action<bool> s_GameSparksAvailable;

		/// <summary>Called when the server becomes reachable: once, when it is set while the run gives the server's answers.</summary>
		public static Action<bool> GameSparksAvailable
		{
			get { return s_GameSparksAvailable; }
			set
			{
				s_GameSparksAvailable = value;
				if (value != null && Available)
					value(true);
			}
		}

		public static string Version
		{
			get { return "stand-in"; }
		}

		/// <summary>Whether the server can be reached: only when the run gives its answers.</summary>
		public static bool Available
		{
			get { return Answers != null; }
		}

		/// <summary>Whether the player is signed in to the server: as soon as it can be reached.</summary>
		public static bool Authenticated
		{
			get { return Available; }
		}

		/// <summary>The answers in the save folder's GameSparks.json, by request; null when there is no such file.</summary>
		internal static IDictionary<string, object> Answers
		{
			get
			{
				string path = Path.Combine(Application.persistentDataPath, "GameSparks.json");
				return File.Exists(path) ? Json.Deserialize(File.ReadAllText(path)) as IDictionary<string, object> : null;
			}
		}

		public static GSInstance Instance
		{
			get { return s_Instance; }
		}
	}

	public class GSInstance
	{
		public GSPlatform GSPlatform { get; } = new GSPlatform();
	}

	public class GSPlatform
	{
		/// <summary>This run's device identifier (the headless player has no hardware one).</summary>
		public string DeviceId { get; } = Guid.NewGuid().ToString();
	}
}
