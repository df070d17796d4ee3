using System;
using GameSparks.Api.Requests;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile.GameSparks
{
	public class GameSparksPlayerProfile : IPlayerProfile
	{
		public void SetDisplayName (string displayName, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetDisplayName (displayName, false, onSuccess, onError);
		}

		public void SetDisplayName (string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (Constants.GS_EVENT_SET_DISPLAY_NAME)
				.SetEventAttribute (Constants.GS_EVENT_DISPLAY_NAME_KEY, displayName)
				.SetEventAttribute (Constants.GS_EVENT_SHOULD_BE_UNIQUE_KEY, shouldBeUnique ? 1 : 0);

			request.Send ((response) => {
				if (!response.HasErrors) {
					onSuccess ();
				} else {
					onError (new GameBackendServiceException ("Could not set the display name. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}

		public void GetPlayerProfileData (Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (Constants.GS_EVENT_GET_DATA);

			request.Send ((response) => {
				if (!response.HasErrors) {
					try {
						onSuccess (new PlayerProfileData ());
					} catch (Exception e) {
						onError (new GameBackendServiceException ("Could not read the player profile. Error details: " + e.Message));
					}
				} else {
					onError (new GameBackendServiceException ("Could not get the player profile. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
