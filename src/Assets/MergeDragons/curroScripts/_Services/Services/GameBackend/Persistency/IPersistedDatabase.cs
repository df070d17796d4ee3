using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Persistency
{
    /// <summary>
    /// This represents a persisted database on the backend side.
    /// </summary>
    public interface IPersistedDatabase
    {
        /// <summary>
        /// Gets or Sets the Namespace value for setting and getting data.
        /// </summary>
        string Namespace { get; set; }

        /// <summary>
        /// Gets the stored data value behind the dataKey on the backend database.
        /// </summary>
        /// <param name="dataKey">The key identifier for stored data.</param>
        /// <param name="onSuccess">This function invokes when the operation is successful. It returns a key and its stored data value.</param>
        /// <param name="onError">This function invokes when the operation fails. It returns a GameBackendServiceException.</param>
        void GetData(string dataKey, Action<string, string> onSuccess, Action<GameBackendServiceException> onError);

        /// <summary>
        /// Gets the stored data value behind the dataKey on the backend database.
        /// </summary>
        /// <param name="dataKey">The key identifier for stored data.</param>
        /// <param name="dataNamespace">The namespace identifier for stored data.</param>
        /// <param name="onSuccess">This function invokes when the operation is successful. It returns a key, a namespace and its stored data value.</param>
        /// <param name="onError">This function invokes when the operation fails. It returns a GameBackendServiceException.</param>
        void GetData(string dataKey, string dataNamespace, Action<string, string, string> onSuccess, Action<GameBackendServiceException> onError);

        /// <summary>
        /// The overloads without dataNamespace depend on the Namespace property described above.
        /// </summary>
        void SetData(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError);
        void SetData(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);
        /// <summary>
        /// Partial writes have their own event name, setGameDataPartially, separate from the full
        /// setGameData write.
        /// </summary>
        void SetDataPartially(string dataKey, string dataValue, Action onSuccess, Action<GameBackendServiceException> onError);
        void SetDataPartially(string dataKey, string dataValue, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);

        void ClearData(string dataKey, Action onSuccess, Action<GameBackendServiceException> onError);
        void ClearData(string dataKey, string dataNamespace, Action onSuccess, Action<GameBackendServiceException> onError);

        /// <summary>
        /// The token is sent under the accessToken key. onSuccess receives string-to-string pairs
        /// rather than a single value.
        /// </summary>
        void SyncDataWithFacebookAuth(string accessToken, Action<Dictionary<string, string>> onSuccess, Action<GameBackendServiceException> onError);
    }
}
