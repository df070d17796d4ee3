using System;

namespace BrataRen.Framework.Core
{
	public static class TimeUtils
	{
		private static readonly DateTime EPOCH = new DateTime (1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>
		/// Whole seconds since the Unix epoch (UTC).
		/// </summary>
		public static long GetEpochTimestamp ()
		{
			return (long)(DateTime.UtcNow - EPOCH).TotalSeconds;
		}

		/// <summary>
		/// Seconds since the Unix epoch (UTC), with their fraction.
		/// </summary>
		public static double GetTime ()
		{
			return (DateTime.UtcNow - EPOCH).TotalSeconds;
		}
	}
}
