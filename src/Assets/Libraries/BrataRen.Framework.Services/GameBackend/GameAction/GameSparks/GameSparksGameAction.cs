/*
 * Sends a game action to GameSparks as the handleGameAction logged event, with the Servogram user
 * ID, action type and action data as attributes. The response's result.data comes back wrapped in
 * a GameActionResponse.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace BrataRen.Framework.Services.GameBackend.GameAction.GameSparks
{
	public class GameSparksGameAction : IGameAction
	{
		public GameSparksGameAction ()
		{
		}
				
		public void Do (GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError)
		{			
			//1) Check if the application is authenticated with Gamesparks
			if (!global::GameSparks.Core.GS.Authenticated) {
				
				// Both preconditions, an authenticated GameSparks session and a non-null Servogram
				// user ID, fail through onError before any request is sent.
				onError (new GameBackendServiceException ("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return;
			}
			
			string servogramUserID = GameBackendServiceUtils.GetServogramUserID();
			
			if (servogramUserID == null)
			{
				onError(new GameBackendServiceException("Failed to do the action "+actionRequest.Type+", because Servogram User ID could not be get from the user service."));
				return;
			}
			
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey ("handleGameAction")
				.SetEventAttribute ("servogramUserID", servogramUserID)
				.SetEventAttribute ("gameActionType", actionRequest.Type)
				.SetEventAttribute ("gameActionData", actionRequest.Data);
			
			request.Send ((response) => {
				if (!response.HasErrors) {
                    // A malformed result.data becomes onError, and so does any exception thrown by
                    // onSuccess itself, since it runs inside this try.
                    try {
                        onSuccess(new GameActionResponse(response.ScriptData.GetGSData("result").GetGSData("data")));
					} catch (Exception e) {
						onError (new GameBackendServiceException ("Could not read response of HandleGameAction. Error details: " + e.Message));
					}
				} else {
					onError (new GameBackendServiceException ("Could not do the action "+actionRequest.Type+". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
