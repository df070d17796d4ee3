/*
 * Links the device's GameSparks player to a Facebook account and fetches the player's game friends
 * through GameSparks cloud events. Connect checks four things in order: GameSparks authentication,
 * the device-auth player ID, the user ID and the Facebook access token. It fails synchronously
 * through onError on the first one that is missing. Otherwise it sends a Facebook connect request
 * and, only if that succeeds, a connectWithFacebook event carrying all three values. IsConnected
 * follows the event's outcome, and the success callback receives a user built from both responses.
 * Friends come from a getGameFriends event whose entries are parsed one by one into SocialUser
 * objects.
 */
namespace BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.GameSparks
{

	using global::GameSparks.Api.Requests;
	using global::GameSparks.Api.Responses;
	using global::GameSparks.Core;
	using BrataRen.Framework.Services.SocialNetwork.Facebook;

	public class GameSparksFacebookAdapter : ISocial, ISocialAdapter
	{

		/// <summary>
		/// Supplies the access token that Connect sends, and the picture used as the connected
		/// user's avatar.
		/// </summary>
		private IFacebook _facebook;
		
		public GameSparksFacebookAdapter (IFacebook facebook)
		{
			_facebook = facebook;

		}
		
		/// <summary>
		/// True only after a successful connectWithFacebook event and set false when that event
		/// fails. It is left unchanged when an earlier check or the Facebook connect request fails.
		/// </summary>
		public bool IsConnected {     
			get;      
			private set;
		}

		public void Connect (System.Action<ISocialUser> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			// Testing if we are already authenticated to GameSparks
			if (!GS.Authenticated)
			{
				onError.Invoke(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return ;
			}
			
			// Getting deviceAuth player id that was created for the device ID
			string deviceAuthPlayerID = GameBackendServiceUtils.GetGameSparksDeviceAuthPlayerID();
			
			// Null and empty are both rejected, so an empty ID never reaches the server event.
			if (null == deviceAuthPlayerID || "" == deviceAuthPlayerID)
			{
				onError.Invoke(new GameBackendServiceException("Could not get the GameSparks player ID that is assigned to the device, so won't try to connect with Facebook."));
				return ;
			}
			
			// Getting Garvomex User ID
			string userID = GameBackendServiceUtils.GetServogramUserID();
			
			if (null == userID || "" == userID)
			{
				onError.Invoke(new GameBackendServiceException("Could not get the Garvomex User ID, so won't try to connect with Facebook."));
				return ;
			}
		

			string facebookUserAccessToken = _facebook.GetCurrentAccessToken();

			if (null == facebookUserAccessToken || "" == facebookUserAccessToken)
			{
				onError.Invoke(new GameBackendServiceException("Facebook user access token does not exist. Are you sure that Facebook is initialized properly?"));
				return ;
			}

			// These flags ask GameSparks not to link Facebook to the current player and to switch
			// to a player already tied to this Facebook account where possible. That switch does
			// not count as an error, and the display name is synced from Facebook.
			new FacebookConnectRequest()
				.SetAccessToken(facebookUserAccessToken)
				.SetDoNotLinkToCurrentPlayer(true)
				.SetErrorOnSwitch(false)
				.SetSwitchIfPossible(true)
				.SetSyncDisplayName(true)
				.Send((response) => {
					// This runs inside the GameSparks response callback, so onError is wrapped; an
					// exception thrown by the caller's handler is logged instead of escaping into
					// the callback.
					if (response.HasErrors) {
						try
						{
							onError.Invoke(new GameBackendServiceException("Could not authenticate GameSparks with Facebook. Error details: " + response.Errors.JSON, response.Errors.JSON));
						}
						catch(System.Exception e)
						{
							GameBackendService.Log("Could not run the onError method that is called after GameSparks Facebook authentication failed. Error details: " + e.Message);
						}
						return ;
					}
					
					// Sent only after Facebook authentication succeeded; the token goes to the
					// server again together with both IDs captured before the first request.
					new LogEventRequest()
						.SetEventKey("connectWithFacebook")
						.SetEventAttribute("deviceAuthPlayerID", deviceAuthPlayerID)
						.SetEventAttribute("garvomexUserID", userID)
						.SetEventAttribute("facebookUserAccessToken", facebookUserAccessToken)
						.Send((innerResponse) => {
							if (innerResponse.HasErrors)
							{	
								IsConnected = false;

								try
								{
									onError.Invoke(new GameBackendServiceException("Could not connect Facebook account to GameSparks account. Error details: " + innerResponse.Errors.JSON, innerResponse.Errors.JSON));
								}
								catch(System.Exception e)
								{
									GameBackendService.Log("Could not run the onError method that is called after LogEventRequest for connectWithFacebook event failed. Error details: " + e.Message);
								}
								
								return ;
							}

							IsConnected = true;

							// Id and display name come from the Facebook connect response, not
							// from the event; the user is marked online and not invited.
							ISocialUser user = new SocialUser(response.UserId, response.DisplayName, true, _facebook.fbPicture.ToString(), false);
							

							// Each field is read in its own try, so a missing path in the script
							// data leaves only that property null and the flow still reaches
							// onSuccess.
							try
							{
								user.SocialNetworkType = innerResponse.ScriptData.GetGSData("result").GetGSData("data").GetGSData("socialUserData").GetString("socialConnectionType");
							}
							catch(System.Exception e)
							{
								GameBackendService.Log("Could not get the social connection type from the 'connectWithFacebookRequest' response. Error details: " + e.Message);
							}

							try
							{
								user.SocialNetworkUserId = innerResponse.ScriptData.GetGSData("result").GetGSData("data").GetGSData("socialUserData").GetString("socialUserID");
							}
							catch(System.Exception e)
							{
								GameBackendService.Log("Could not get the social user ID from the 'connectWithFacebookRequest' response. Error details: " + e.Message);
							}
							
							onSuccess.Invoke(user);

						});
					

				
				});
			
		}
		
		/// <summary>
		/// Needs only GameSparks authentication. The list is read from result.data.friends in the
		/// event's script data, and each entry becomes one array element in the order returned, so
		/// an empty list yields an empty array.
		/// </summary>
		public void RequestGameFriendList (System.Action<ISocialUser[]> onSuccess, System.Action<GameBackendServiceException> onError)
		{
			// Testing if we are already authenticated to GameSparks
			if (!GS.Authenticated)
			{
				onError.Invoke(new GameBackendServiceException("You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
				return ;
			}

			new LogEventRequest()
				.SetEventKey("getGameFriends")
				.Send((response) => {
					if (response.HasErrors)
					{
						try
						{
							onError.Invoke(new GameBackendServiceException("Could not get the list of game friends. Error details: " + response.Errors.JSON, response.Errors.JSON));
						}
						catch(System.Exception e)
						{
							GameBackendService.Log("Could not run the onError method that is called after LogEventRequest for getGameFriends event failed. Error details: " + e.Message);
						}
						
						return ;
					}
					
					var friends = response.ScriptData.GetGSData("result").GetGSData("data").GetGSDataList("friends");

					var list = new System.Collections.Generic.List<ISocialUser>();

					foreach(GSData friend in friends)
					{
						try
						{
							var socialUser = SocialUser.GetSocialUserFromFriendData(friend);

							list.Add(socialUser);
						}
						catch(System.Exception)
						{

						}
					}
					
					onSuccess.Invoke(list.ToArray());

				});
				
		}

		public void AppInvite (System.Collections.Generic.Dictionary<string, object> options = null, System.Action<string[]> onSuccess = null, System.Action<GameBackendServiceException> onError = null)
		{
			throw new System.NotImplementedException();
		}
		
		
	}
}
