using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

namespace BrataRen.Framework.Services.GameBackend.Persistency.Mock
{
	/// <summary>
	/// Keeps the backend data in memory, by namespace and key.
	/// </summary>
	public class MockPersistedDatabase : IPersistedDatabase
	{
		private readonly Dictionary<string, Dictionary<string, string>> _data = new Dictionary<string, Dictionary<string, string>> ();

		public string Namespace { get; set; } = string.Empty;

		public void GetData (string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			GetData (dataKey, Namespace, (key, dataNamespace, value) => onSuccess (key, value), onError);
		}

		public void GetData (string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError)
		{
			string value = null;
			Dictionary<string, string> data;
			if (_data.TryGetValue (dataNamespace, out data)) {
				data.TryGetValue (dataKey, out value);
			}
			onSuccess (dataKey, dataNamespace, value);
		}

		public void SetData (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetData (dataKey, dataValue, Namespace, onSuccess, onError);
		}

		public void SetData (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			GetNamespace (dataNamespace) [dataKey] = dataValue;
			onSuccess ();
		}

		public void SetDataPartially (string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			SetDataPartially (dataKey, dataValue, Namespace, onSuccess, onError);
		}

		/// <summary>
		/// Merges the fields of the given JSON object into the stored one.
		/// </summary>
		public void SetDataPartially (string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			Dictionary<string, string> data = GetNamespace (dataNamespace);
			string stored;
			if (!data.TryGetValue (dataKey, out stored) || string.IsNullOrEmpty (stored)) {
				data [dataKey] = dataValue;
				onSuccess ();
				return;
			}

			try {
				JObject merged = JObject.Parse (stored);
				merged.Merge (JObject.Parse (dataValue));
				data [dataKey] = merged.ToString (Newtonsoft.Json.Formatting.None);
			} catch (Exception e) {
				onError (new GameBackendServiceException ("Could not merge the data of " + dataKey + ". Error details: " + e.Message));
				return;
			}
			onSuccess ();
		}

		public void ClearData (string dataKey, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			ClearData (dataKey, Namespace, onSuccess, onError);
		}

		public void ClearData (string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError)
		{
			GetNamespace (dataNamespace).Remove (dataKey);
			onSuccess ();
		}

		/// <summary>
		/// There is one player on the mock backend: the data synced is that of the current namespace.
		/// </summary>
		public void SyncDataWithFacebookAuth (string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError)
		{
			onSuccess (new Dictionary<string, string> (GetNamespace (Namespace)));
		}

		private Dictionary<string, string> GetNamespace (string dataNamespace)
		{
			Dictionary<string, string> data;
			if (!_data.TryGetValue (dataNamespace, out data)) {
				data = new Dictionary<string, string> ();
				_data.Add (dataNamespace, data);
			}
			return data;
		}
	}
}
