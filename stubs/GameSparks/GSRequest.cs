// Stand-in for GameSparks: the base of the requests; a request is answered with what the run gives the server for it (see GS),
// else with the SDK's timeout error, as when the server can't be reached.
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

		/// <summary>The response the run gives for this request (by its event key, else its type), with its type; else the SDK's timeout error.</summary>
		protected GSData Response(string responseClass)
		{
			IDictionary<string, object> answers = GS.Answers;
			object key;
			if (!JSONData.TryGetValue("eventKey", out key))
				key = ((string)JSONData["@class"]).TrimStart('.');
			object answer;
			if (answers == null || !answers.TryGetValue((string)key, out answer) || !(answer is IDictionary<string, object>))
				return NotConnectedResponse(responseClass);
			Dictionary<string, object> response = new Dictionary<string, object>((IDictionary<string, object>)answer);
			response["@class"] = responseClass;
			return new GSData(response);
		}

		/// <summary>The answer the SDK gives when the server can't be reached: the response type with an "error" of "timeout".</summary>
		GSData NotConnectedResponse(string responseClass)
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
