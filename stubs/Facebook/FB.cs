// Stand-in for the Facebook SDK: FB; no one is signed in, sign-in is cancelled and Graph calls answer with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public delegate void InitDelegate();

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST
	}

	public static class FB
	{
		const string k_NotLoggedInError = "An active access token must be used to query information about the current user.";

		public static string AppId { get; private set; } = "";

		/// <summary>False: no one is signed in.</summary>
		public static bool IsLoggedIn
		{
			get { return false; }
		}

		public static void Init(InitDelegate onInitComplete = null)
		{
			if (onInitComplete != null)
				onInitComplete();
		}

		/// <summary>Answers that the sign-in was cancelled: no one signs in.</summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (callback != null)
				callback(new Result(null, true));
		}

		public static void LogOut()
		{
		}

		/// <summary>Answers with the Graph API's error for a call without a signed-in user.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback != null)
				callback(new Result(k_NotLoggedInError, false));
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			if (callback != null)
				callback(new Result(k_NotLoggedInError, false));
		}

		public static class Mobile
		{
			public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
			{
				if (callback != null)
					callback(new Result(k_NotLoggedInError, false));
			}
		}
	}

	/// <summary>The current user's access token; null, as no one is signed in.</summary>
	public class AccessToken
	{
		public static AccessToken CurrentAccessToken
		{
			get { return null; }
		}

		public string TokenString { get; private set; }

		public string UserId { get; private set; }
	}

	public static class Utilities
	{
		/// <summary>Seconds since 1 January 1970 (UTC).</summary>
		public static long TotalSeconds(DateTime dateTime)
		{
			return (long)(dateTime.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
		}
	}
}
