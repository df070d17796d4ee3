// Stand-in for GameSparks: GS, the SDK's connection to the game's server, which is never reachable here.
using System;

namespace GameSparks.Core
{
	public static class GS
	{
		static readonly GSInstance s_Instance = new GSInstance();

		/// <summary>Called when the server becomes reachable or is lost; the server is never reached here, so it is never called.</summary>
		public static Action<bool> GameSparksAvailable;

		public static string Version
		{
			get { return "stand-in"; }
		}

		/// <summary>False: there is no connection to the server.</summary>
		public static bool Available
		{
			get { return false; }
		}

		/// <summary>False: no player is signed in to the server.</summary>
		public static bool Authenticated
		{
			get { return false; }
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
