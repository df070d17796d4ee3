// Stand-in for GameSparks: the responses the game reads.
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class LogEventResponse : GSTypedResponse
	{
		public LogEventResponse(GSData data) : base(data)
		{
		}
	}

	public class AuthenticationResponse : GSTypedResponse
	{
		public AuthenticationResponse(GSData data) : base(data)
		{
		}

		public string UserId
		{
			get { return BaseData.GetString("userId"); }
		}

		public string DisplayName
		{
			get { return BaseData.GetString("displayName"); }
		}
	}
}
