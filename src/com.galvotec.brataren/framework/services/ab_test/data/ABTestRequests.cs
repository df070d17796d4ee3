/*
 * Defines the JSON request bodies for the A/B test API. BaseRequest sends the app, version,
 * platform and user identifiers under camelCase names. It also holds a per-request GUID and
 * creation timestamp, marked JsonIgnore so they are never sent. The subclasses add their own
 * fields, and the test key is also ignored because the adapters put it in the URL path.
 */
using System;

using Newtonsoft.Json;

using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.ABTest
{
	internal abstract class BaseRequest
	{
		[JsonProperty(PropertyName = "appId")]
		public string AppID;

		[JsonProperty(PropertyName = "appVersion")]
		public string AppVersion;

		[JsonProperty(PropertyName = "platform")]
		public string Platform;

		[JsonProperty(PropertyName = "userId")]
		public string UserID;

		/// <summary>
		/// Generated fresh for each request.
		/// </summary>
		[JsonIgnore]
		public string RequestKey;

		[JsonIgnore]
		public long RequestTimestamp;
		
		protected BaseRequest ()
		{

		}

		protected BaseRequest (string i_appID, string i_appVersion, string i_platform, string i_userID)
		{
			this.AppID = i_appID;
			this.AppVersion = i_appVersion;
			this.Platform = i_platform;
			this.UserID = i_userID;
			this.RequestKey = Guid.NewGuid ().ToString ();
			// Set when the request is built, not when it is sent.
			this.RequestTimestamp = TimeUtils.GetEpochTimestamp ();
		}
	}

	internal class GetTestStatusRequest : BaseRequest
	{
		[JsonIgnore]
		public string TestKey;

		protected GetTestStatusRequest ()
		{
		}

		public GetTestStatusRequest (string i_appID, string i_appVersion, string i_platform, string i_userID, string i_testKey) : base (i_appID, i_appVersion, i_platform, i_userID)
		{
			this.TestKey = i_testKey;
		}
	}

	internal class NotifyStatusRequest : BaseRequest
	{
		[JsonIgnore]
		public string TestKey;

		/// <summary>
		/// Holds the instance status the service reports, ACCEPTED or REJECTED.
		/// </summary>
		[JsonProperty(PropertyName = "testInstanceStatus")]
		public string TestInstanceStatus;
		
		/// <summary>
		/// Null for acceptances; for rejections the service passes INVALID_VARIANT, INVALID_JSON or
		/// ALREADY_IN_TEST.
		/// </summary>
		[JsonProperty(PropertyName = "reason")]
		public string Reason;

		public NotifyStatusRequest (string i_appID, string i_appVersion, string i_platform, string i_userID, string i_testKey, string i_testInstanceStatus, string i_reason) : base (i_appID, i_appVersion, i_platform, i_userID)
		{

			this.TestKey = i_testKey;
			this.TestInstanceStatus = i_testInstanceStatus;
			this.Reason = i_reason;
		}
	}

	internal class RegisterRequest : BaseRequest
	{
		/// <summary>
		/// ABTestService fills this with NEW_USER or EXISTING_USER.
		/// </summary>
		[JsonProperty(PropertyName = "type")]
		public string UserType;

		private RegisterRequest ()
		{
		}
		
		public RegisterRequest (string i_appID, string i_appVersion, string i_platform, string i_userID, string i_userType) : base (i_appID, i_appVersion, i_platform, i_userID)
		{
			this.UserType = i_userType;
		}
	}
}
