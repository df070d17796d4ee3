using System;
using GameSparks.Api.Requests;

namespace BrataRen.Framework.Services.GameBackend.PushNotification.GameSparks
{
	public class GameSparksPushNotification : IPushNotification
	{
		public void RegisterClient (string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (Constants.GS_EVENT_PUSH_NOTIFICATIONS_REGISTER_CLIENT)
				.SetEventAttribute (Constants.GS_EVENT_PUSH_NOTIFICATIONS_PUSH_ID, pushId)
				.SetEventAttribute (Constants.GS_EVENT_PUSH_NOTIFICATIONS_PLATFORM, GameBackendServiceUtils.GetPlatform ());

			request.Send ((response) => {
				if (!response.HasErrors) {
					onSuccess (pushId);
				} else {
					onError (new GameBackendServiceException ("Could not register the push id. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
