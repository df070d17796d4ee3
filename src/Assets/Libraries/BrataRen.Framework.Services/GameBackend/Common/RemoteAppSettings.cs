/*
 * Holds the remote application settings that Json.NET fills from the settings object returned by
 * commonGetApplicationSettings.
 */
using System.Collections.Generic;
using System;

namespace BrataRen.Framework.Services.GameBackend.Common
{
	public class RemoteAppSettings {
		public string CurrentVersion;
		public Boolean ForceUpdate;
		public Dictionary<String, String> DataMap;
	}
}
