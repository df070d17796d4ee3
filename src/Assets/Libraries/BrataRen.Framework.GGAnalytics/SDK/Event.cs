using System.Collections.Generic;

using Newtonsoft.Json;

namespace BrataRen.Framework.GGAnalytics.SDK
{
	/// <summary>
	/// An analytics event as it is sent: who, when, what, and its data with the payload extras.
	/// </summary>
	public class Event
	{
		[JsonProperty(PropertyName = "eventName")]
		public string EventName;

		[JsonProperty(PropertyName = "appId")]
		public string AppID;

		[JsonProperty(PropertyName = "userId")]
		public string UserID;

		[JsonProperty(PropertyName = "timestamp")]
		public long Timestamp;

		[JsonProperty(PropertyName = "sdk", NullValueHandling = NullValueHandling.Ignore)]
		public string Sdk;

		[JsonProperty(PropertyName = "revenue", NullValueHandling = NullValueHandling.Ignore)]
		public int? Revenue;

		[JsonProperty(PropertyName = "data")]
		public Dictionary<string, string> Data;
	}
}
