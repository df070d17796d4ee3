/*
 * Calls two GameSparks server events through LogEventRequest and unpacks the result.data object of
 * each response's script data. One returns the server's current UTC time; the other returns
 * per-application remote settings, which Json.NET deserializes into RemoteAppSettings. Each method
 * calls onSuccess or onError depending on response.HasErrors.
 */
using Newtonsoft.Json;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System;

namespace BrataRen.Framework.Services.GameBackend.Common
{
	public class CommonBackendSubServiceGameSparksImpl : ICommonBackendSubService
	{
		public CommonBackendSubServiceGameSparksImpl ()
		{
		}

		public void GetCurrentServerUTC(string i_callbackPayload, Action<string, double?, double? >onSuccess, Action<GameBackendServiceException> onError) {
			LogEventRequest req = new LogEventRequest();
			// The payload goes out as an event attribute, and the value under callbackPayload in
			// the response is what reaches onSuccess.
			req.SetEventKey("getCurrentServerUTC")
				.SetEventAttribute("callbackPayload", i_callbackPayload);
			req.Send((response) =>
			{
				if(!response.HasErrors)
				{
					string callbackPayload = response.ScriptData.GetGSData("result").GetGSData("data").GetString("callbackPayload");
					// Both time values are nullable and are passed to onSuccess without checks.
					double? serverUTCAsS = response.ScriptData.GetGSData("result").GetGSData("data").GetDouble("serverUTCAsS");
					double? serverUTCAsMS = response.ScriptData.GetGSData("result").GetGSData("data").GetDouble("serverUTCAsMS");		
					onSuccess(callbackPayload, serverUTCAsS, serverUTCAsMS);
				}
				else
				{
					onError(new GameBackendServiceException("Error received from GameSparks event \"getCurrentServerUTC\". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}

		public void GetApplicationSettings(string i_applicationID, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError) {
			LogEventRequest req = new LogEventRequest ();
            req.SetEventKey ("commonGetApplicationSettings")
                .SetEventAttribute ("appID", i_applicationID);
            req.Send ((response) => {
                if(!response.HasErrors) {
					// Only the settings object's JSON is deserialized. An exception thrown while
					// reading or deserializing it is not caught here, so in that case neither
					// callback runs.
					RemoteAppSettings settings = JsonConvert.DeserializeObject<RemoteAppSettings>(response.ScriptData.GetGSData("result").GetGSData("data").GetGSData("settings").JSON);
                    onSuccess(settings);
                } else {
                    onError(new GameBackendServiceException ("Error received from GameSparks event \"commonGetApplicationSettings\". Error details: " + response.Errors.JSON, response.Errors.JSON));
                }
            });
		}
	}
}
