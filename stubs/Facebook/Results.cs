// Stand-in for the Facebook SDK: the results its calls answer with.
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Facebook.Unity
{
	public interface IResult
	{
		string Error { get; }

		bool Cancelled { get; }

		string RawResult { get; }
	}

	public interface IGraphResult : IResult
	{
	}

	public interface ILoginResult : IResult
	{
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IAppInviteResult : IResult
	{
	}

	class Result : IGraphResult, ILoginResult, IAppRequestResult, IAppInviteResult
	{
		public Result(string error, bool cancelled)
		{
			Error = error;
			Cancelled = cancelled;
			Dictionary<string, object> raw = new Dictionary<string, object>();
			if (error != null)
				raw["error"] = new Dictionary<string, object> { { "message", error }, { "type", "OAuthException" } };
			if (cancelled)
				raw["cancelled"] = true;
			RawResult = JsonConvert.SerializeObject(raw);
		}

		public string Error { get; private set; }

		public bool Cancelled { get; private set; }

		public string RawResult { get; private set; }
	}
}
