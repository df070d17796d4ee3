// Stand-in for GameSparks: the requests the game sends; each answers through its callback, as the run gives it or with the SDK's error (see GSRequest).
using System;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public class LogEventRequest : GSRequest
	{
		public LogEventRequest() : base(".LogEventRequest")
		{
		}

		public LogEventRequest SetEventKey(string eventKey)
		{
			JSONData["eventKey"] = eventKey;
			return this;
		}

		public LogEventRequest SetEventAttribute(string key, string value)
		{
			JSONData[key] = value;
			return this;
		}

		public LogEventRequest SetEventAttribute(string key, long value)
		{
			JSONData[key] = value;
			return this;
		}

		public LogEventRequest SetEventAttribute(string key, GSData value)
		{
			JSONData[key] = value;
			return this;
		}

		public void Send(Action<LogEventResponse> callback)
		{
			if (callback != null)
				callback(new LogEventResponse(Response(".LogEventResponse")));
		}
	}

	public class DeviceAuthenticationRequest : GSRequest
	{
		public DeviceAuthenticationRequest() : base(".DeviceAuthenticationRequest")
		{
		}

		public void Send(Action<AuthenticationResponse> callback)
		{
			if (callback != null)
				callback(new AuthenticationResponse(Response(".AuthenticationResponse")));
		}
	}

	public class FacebookConnectRequest : GSRequest
	{
		public FacebookConnectRequest() : base(".FacebookConnectRequest")
		{
		}

		public FacebookConnectRequest SetAccessToken(string accessToken)
		{
			JSONData["accessToken"] = accessToken;
			return this;
		}

		public FacebookConnectRequest SetDoNotLinkToCurrentPlayer(bool doNotLinkToCurrentPlayer)
		{
			JSONData["doNotLinkToCurrentPlayer"] = doNotLinkToCurrentPlayer;
			return this;
		}

		public FacebookConnectRequest SetErrorOnSwitch(bool errorOnSwitch)
		{
			JSONData["errorOnSwitch"] = errorOnSwitch;
			return this;
		}

		public FacebookConnectRequest SetSwitchIfPossible(bool switchIfPossible)
		{
			JSONData["switchIfPossible"] = switchIfPossible;
			return this;
		}

		public FacebookConnectRequest SetSyncDisplayName(bool syncDisplayName)
		{
			JSONData["syncDisplayName"] = syncDisplayName;
			return this;
		}

		public void Send(Action<AuthenticationResponse> callback)
		{
			if (callback != null)
				callback(new AuthenticationResponse(Response(".AuthenticationResponse")));
		}
	}
}
