/*
 * Authenticates the device with GameSparks using a device ID kept in the local persistency
 * service. It then records the returned player ID and, if not already done, maps the player to a
 * Servogram user ID through a logged event. Authenticate stores both callbacks in fields and
 * either runs _authenticate at once or registers it for when GameSparks becomes available, so the
 * latest call's callbacks are the ones used. After a fresh device request succeeds, the player-ID
 * bookkeeping and the mapping run before onSuccess, and the mapping request is not awaited.
 * IsPlayerActive stands apart and needs an authenticated session.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.GameBackend.Authentication.GameSparks
{
	public class GameSparksAuthentication : IAuthentication
	{		
		#region Local Class
		
		/// <summary>
		/// Replaces the deviceId entry of the request's JSONData, removing any existing entry
		/// before adding the new one.
		/// </summary>
		private class ModifiedDeviceAuthentication : DeviceAuthenticationRequest
		{
			public void SetDeviceId(string deviceID)
			{
				this.JSONData.Remove("deviceId");
				this.JSONData.Add("deviceId", deviceID);
			}
		}
		
		#endregion
		
		#region Member Fields
		
		/// <summary>
		/// Filled by the latest Authenticate call and read by _authenticate whenever it runs, which
		/// may be later if GameSparks is not yet available.
		/// </summary>
		private Action _onSuccess;
		
		private Action<GameBackendServiceException> _onError;
		
		#endregion
		
		#region Constructor
		
		public GameSparksAuthentication ()
		{
		}
		
		#endregion

		#region Member Methods
		
		public bool IsAuthenticated
		{
			get {
				return global::GameSparks.Core.GS.Authenticated;
			}
		}

		public void Authenticate (Action onSuccess, Action<GameBackendServiceException> onError)
		{
			_onSuccess = onSuccess;
			_onError = onError;

			if (global::GameSparks.Core.GS.Available)
			{
				_authenticate (true);
			}
			else
			{
				// Plain assignment replaces any handler already set. The callback's bool may be
				// false, and _authenticate reports that as an error.
				global::GameSparks.Core.GS.GameSparksAvailable = _authenticate;
			}
		}

		private void _authenticate (bool isAvailable)
		{

			// Both callbacks are required; if either is null, the method only logs and returns, so
			// neither is called.
			if (_onSuccess == null || _onError == null) {
				GameBackendService.Log ("You should have defined onSuccess and onError actions.");
				return;
			}
			
			if (!isAvailable) {
				_onError (new GameBackendServiceException ("GameSparks core is not available yet!"));
				return;
			}
			
			// 1) First try to get the local stored device ID
			string currentDeviceID = null;
			string storedDeviceID = GameBackendServiceUtils.GetStoredDeviceID ();
			
			// With no stored ID, the platform's current ID is saved with flush under
			// "gamesparksDeviceID" and used for the request. If that ID or the DB is null,
			// storedDeviceID stays null and SetDeviceId is never applied.
			if (storedDeviceID == null) {
				// 2) If the stored device ID is not found, try to save it first
				
				GameBackendService.Log ("Device ID is not stored locally, will try to save it now");
				
				currentDeviceID = global::GameSparks.Core.GS.Instance.GSPlatform.DeviceId;
				
				if (currentDeviceID == null) {
					GameBackendService.Log ("Current device ID is null, which is weird. Won't save it like this");
				} else {
					IPersistencyService db = GameBackendServiceUtils.GetLocalDBProvider ();
					
					if (db == null) {
						GameBackendService.Log ("Can't save the device ID because the DB instance is null");
					} else {

						db.SetString ("gamesparksDeviceID", currentDeviceID, true);
						
						GameBackendService.Log ("Saved the device ID");
						
						// 3) Set the storedDeviceID with the currentDeviceID for the next step
						storedDeviceID = currentDeviceID;
					}
				}
			} else {
				currentDeviceID = global::GameSparks.Core.GS.Instance.GSPlatform.DeviceId;
				// A different current platform ID is only logged; the stored ID still goes into
				// the request.
				if (!storedDeviceID.Equals(currentDeviceID)) {
					GameBackendService.Log ("Device ID seems to be changed for some reason, but will still use the stored one for the DeviceAuthenticationRequest");
					GameBackendService.Log ("Stored device ID: "+storedDeviceID+" | current device ID: "+currentDeviceID);
				}
			}

			// 4) DeviceAuthenticationRequest will work only if no one else signed in before with the same device ID, 
			// and also the current (game's initialization) request has not finished

			if (GameBackendServiceUtils.IsAuthenticated ()) {
				GameBackendService.Log ("Already authenticated with GameSparks, so won't try to do another DeviceAuthenticationRequest");
				// An existing session returns success here, which skips the player-ID checks and
				// the Servogram mapping; those run only after a fresh device request.
				_onSuccess ();
				return;
			}
			
			ModifiedDeviceAuthentication request = new ModifiedDeviceAuthentication ();
						
			// An empty stored ID is treated like a missing one and not applied to the request.
			if (!String.IsNullOrEmpty (storedDeviceID)) {
				GameBackendService.Log ("There is a device ID stored locally, so will use it to complete the DeviceAuthenticationRequest");
				request.SetDeviceId (storedDeviceID);
			}

			request.Send ((response) => {
				if (!response.HasErrors) {
					GameBackendService.Log ("Authentication succeeded. Response: " + response.JSONString);
					
					//Save the received user ID for later use
					
					IPersistencyService db = GameBackendServiceUtils.GetLocalDBProvider ();
					
					// With no DB, the player-ID bookkeeping is skipped, but the mapping still runs
					// and onSuccess is still called.
					if (db != null) {
						string userID = null;
						
						try {
							// userId is saved only the first time. Later, a different ID in a
							// response is only logged and the stored one kept. Any exception while
							// reading it is logged and does not stop onSuccess.
							userID = response.BaseData.GetString ("userId");
							
							if (!db.HasKey ("gamesparksPlayerID")) {
								try {
									
									GameBackendService.Log ("Saving GameSparks Player ID to the local database. Player ID is: "+userID);
									
									db.SetString ("gamesparksPlayerID", userID, true);
								} catch (Exception e) {
									GameBackendService.Log ("Could not save GameSparks Player ID to the local database. Response was: " + response.JSONString + " Error details: " + e.Message);
								}
								
							} else {
								
								string storedPlayerID = db.GetString ("gamesparksPlayerID", null);
								
								GameBackendService.Log ("Stored GameSparks Player ID is: "+storedPlayerID);
								
								if (storedPlayerID != userID) {
									GameBackendService.Log("GameSparks Player ID found in the response is: "+userID);
									GameBackendService.Log("Stored GameSparks Player ID is different from the one found in the response. This is not normal.");
								}
							}
						} catch (Exception e) {
							GameBackendService.Log ("Could not read GameSparks Player ID from the response. Response was: " + response.JSONString + " Error details: " + e.Message);
						}
					}
					
					// db may be null here. The mapping request is sent without waiting, so
					// onSuccess below runs before its result arrives.
					_setServogramUserIDMapping(db);
					
					_onSuccess ();
				} else {
					GameBackendService.Log ("Authentication failed! Error details: " + response.Errors.JSON);
					// Errors.JSON goes both into the message and into the exception's second
					// argument.
					_onError (new GameBackendServiceException ("Authentication failed! Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
		
		/// <summary>
		/// Sends no event when the flag gamesparksServogramMappingSucceeded is true; with a null DB
		/// the flag cannot be read, so the event is always sent. The flag is set, with flush, only
		/// after a response without errors, so a failed or unanswered mapping, or a null Servogram
		/// user ID, leads to another attempt on the next authentication.
		/// </summary>
		private void _setServogramUserIDMapping(IPersistencyService db) {
			if (db != null)
			{
				bool mappingDone = db.GetBool("gamesparksServogramMappingSucceeded", false);
				if (mappingDone)
				{
					GameBackendService.Log("GameSparks Player is already mapped with Servogram User");
					return;
				}
				else
				{
					GameBackendService.Log("GameSparks Player is not mapped with Servogram User yet. This will be done now (for the first and only time).");
				}
			}
			else
			{
				GameBackendService.Log("Could not verify whether GameSparls Player is mapped with Servogram user or not; so will do the mapping just to be sure.");
			}

			string servogramUserID = GameBackendServiceUtils.GetServogramUserID();
			
			if (servogramUserID == null)
			{
				GameBackendService.Log("Failed to map Servogram User ID with the GameSparks ID. Will try next time.");
				return;
			}
			
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey ("mapUserWithServogram")
				.SetEventAttribute ("servogramUserID", servogramUserID);
			
			request.Send ((response) => {
				if (!response.HasErrors) {
					GameBackendService.Log ("Successfully mapped Servogram User ID with the GameSparks ID. Response: " + response.JSONString);

					if (db != null) {
						db.SetBool("gamesparksServogramMappingSucceeded", true, true);
					} else {
						GameBackendService.Log("DB is not ready; so cannot save the mapping status.");
					}
				} else {
					GameBackendService.Log ("Failed to map Servogram User ID with the GameSparks ID due to an error from the backend. Error details: " + response.Errors.JSON);
				}
			});
		}

		/// <summary>
		/// Missing authentication or a missing Servogram user ID fails through onError before any
		/// request is sent.
		/// </summary>
		public void IsPlayerActive (Action<bool, String> onSuccess, Action<GameBackendServiceException> onError) {

			if (!this.IsAuthenticated) {
				onError(new GameBackendServiceException("Device must be authenticated before checking whether the user is active or not."));
				return;
			}
			
			string servogramUserID = GameBackendServiceUtils.GetServogramUserID();
			
			if (servogramUserID == null)
			{
				onError(new GameBackendServiceException("Failed to tell whether the player is active or not; because Servogram User ID is null."));
				return;
			}
			
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey ("isPlayerActive")
				.SetEventAttribute ("servogramUserID", servogramUserID);

			request.Send ((response) => {
				if (!response.HasErrors) {

					//generic wrapper
					if (response.ScriptData.GetGSData("result").GetGSData("data").GetBoolean("isActive").GetValueOrDefault(false))
					{
						onSuccess(true, null);
					}
					else
					{
						// Reached when isActive is false or absent, since GetValueOrDefault(false)
						// turns a missing value into false.
						string reason = response.ScriptData.GetGSData("result").GetGSData("data").GetString("reason");
						onSuccess(false, reason);
					}
				} else {
					onError (new GameBackendServiceException ("Failed to tell whether the player is active or not due to an error from the backend. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
		
		#endregion
	}

}
