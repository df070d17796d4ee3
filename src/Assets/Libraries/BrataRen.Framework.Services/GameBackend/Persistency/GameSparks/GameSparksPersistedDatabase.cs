using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using GameSparks.Api.Requests;

namespace BrataRen.Framework.Services.GameBackend.Persistency.GameSparks
{
	/// <summary>
	/// Keeps the data on the GameSparks server, through its game data events.
	/// </summary>
	public class GameSparksPersistedDatabase : IPersistedDatabase
	{
		private const string GS_EVENT_GAME_DATA_NAMESPACE = "dataNamespace";

		public string Namespace { get; set; } = string.Empty;

		public void GetData (string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			GetData (dataKey, Namespace, (key, dataNamespace, value) => onSuccess (key, value), onError);
		}

		public void GetData (string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (Constants.GS_EVENT_GET_GAME_DATA)
				.SetEventAttribute (Constants.GS_EVENT_GAME_DATA_KEY, dataKey)
				.SetEventAttribute (GS_EVENT_GAME_DATA_NAMESPACE, dataNamespace);

			request.Send ((response) => {
				if (!response.HasErrors) {
					try {
						onSuccess (dataKey, dataNamespace, response.ScriptData.GetGSData ("result").GetGSData ("data").GetString (Constants.GS_EVENT_GAME_DATA_VALUE));
					} catch (Exception e) {
						onError (new GameBackendServiceException ("Could not read the data of " + dataKey + ". Error details: " + e.Message));
					}
				} else {
					onError (new GameBackendServiceException ("Could not get the data of " + dataKey + ". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}

		public void SetData (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetData (dataKey, dataValue, Namespace, onSuccess, onError);
		}

		public void SetData (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SendSetEvent (Constants.GS_EVENT_SET_GAME_DATA, dataKey, dataValue, dataNamespace, onSuccess, onError);
		}

		public void SetDataPartially (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetDataPartially (dataKey, dataValue, Namespace, onSuccess, onError);
		}

		public void SetDataPartially (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SendSetEvent (Constants.GS_EVENT_SET_GAME_DATA_PARTIALLY, dataKey, dataValue, dataNamespace, onSuccess, onError);
		}

		/// <summary>
		/// Clearing sets the key's value to null.
		/// </summary>
		public void ClearData (string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			ClearData (dataKey, Namespace, onSuccess, onError);
		}

		public void ClearData (string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SendSetEvent (Constants.GS_EVENT_SET_GAME_DATA, dataKey, null, dataNamespace, onSuccess, onError);
		}

		public void SyncDataWithFacebookAuth (string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (Constants.GS_EVENT_SYNC_DATA_WITH_FACEBOOK_AUTH)
				.SetEventAttribute (Constants.GS_EVENT_SYNC_DATA_ACCESS_TOKEN, accessToken);

			request.Send ((response) => {
				if (!response.HasErrors) {
					try {
						onSuccess (JsonConvert.DeserializeObject<Dictionary<string, string>> (response.ScriptData.GetGSData ("result").GetGSData ("data").JSON));
					} catch (Exception e) {
						onError (new GameBackendServiceException ("Could not read the synced data. Error details: " + e.Message));
					}
				} else {
					onError (new GameBackendServiceException ("Could not sync the data with Facebook. Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}

		private void SendSetEvent (string eventKey, string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			LogEventRequest request = new LogEventRequest ();
			request.SetEventKey (eventKey)
				.SetEventAttribute (Constants.GS_EVENT_GAME_DATA_KEY, dataKey)
				.SetEventAttribute (Constants.GS_EVENT_GAME_DATA_VALUE, dataValue)
				.SetEventAttribute (GS_EVENT_GAME_DATA_NAMESPACE, dataNamespace);

			request.Send ((response) => {
				if (!response.HasErrors) {
					onSuccess ();
				} else {
					onError (new GameBackendServiceException ("Could not set the data of " + dataKey + ". Error details: " + response.Errors.JSON, response.Errors.JSON));
				}
			});
		}
	}
}
