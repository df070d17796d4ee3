// Stand-in for GameSparks: the base of the requests; the server is never reachable, so every request is answered with the SDK's timeout error.
using System.Collections.Generic;

namespace GameSparks.Core
{
	public abstract class GSRequest
	{
		/// <summary>The request as it would be sent, by key.</summary>
		protected IDictionary<string, object> JSONData { get; } = new Dictionary<string, object>();

		protected GSRequest(string requestClass)
		{
			JSONData["@class"] = requestClass;
		}

		/// <summary>The answer the SDK gives when the server can't be reached: the response type with an "error" of "timeout".</summary>
		protected GSData NotConnectedResponse(string responseClass)
		{
			return new GSData(new Dictionary<string, object>
			{
				{ "@class", responseClass },
				{ "error", new Dictionary<string, object> { { "error", "timeout" } } }
			});
		}
	}

	public abstract class GSTypedResponse
	{
		protected GSTypedResponse(GSData data)
		{
			BaseData = data;
		}

		public GSData BaseData { get; private set; }

		public string JSONString
		{
			get { return BaseData.JSON; }
		}

		public GSData Errors
		{
			get { return BaseData.GetGSData("error"); }
		}

		public bool HasErrors
		{
			get { return Errors != null; }
		}

		public GSData ScriptData
		{
			get { return BaseData.GetGSData("scriptData"); }
		}
	}
}
