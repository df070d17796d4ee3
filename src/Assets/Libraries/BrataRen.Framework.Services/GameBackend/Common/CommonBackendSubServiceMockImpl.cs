/*
 * Mock common sub-service whose two methods throw NotImplementedException at once, without calling
 * onSuccess or onError, so any call fails with that exception.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.Common
{
	public class CommonBackendSubServiceMockImpl : ICommonBackendSubService
	{
		public CommonBackendSubServiceMockImpl ()
		{
		}

		public void GetCurrentServerUTC(string _callbackPayload, Action<string, double?, double?> onSuccess, Action<GameBackendServiceException> onError) {
			throw new NotImplementedException();
		}

		public void GetApplicationSettings(string i_applicationID, Action<RemoteAppSettings> onSuccess, Action<GameBackendServiceException> onError) {
			throw new NotImplementedException();
		}
		
	}
}
