/*
 * Backend calls for server time and application settings; the time callback takes a string and two
 * nullable doubles, so either number can be absent.
 */
using System;

using BrataRen.Framework.Services.GameBackend;

namespace BrataRen.Framework.Services.GameBackend.Common
{

    public interface ICommonBackendSubService
    {
		void GetCurrentServerUTC(string i_callbackPayload, Action<string, double?, double?> onSuccess, Action<GameBackendServiceException> onError);
        void GetApplicationSettings(string i_applicationID, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError);
    }
}
