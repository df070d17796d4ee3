using System;

namespace BrataRen.Framework.Services.GameBackend.PushNotification.Mock
{
	public class MockPushNotification : IPushNotification
	{
		public void RegisterClient (string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError)
		{
			GameBackendService.LogMock ("[MockPushNotification] Registered push id " + pushId);
			onSuccess (pushId);
		}
	}
}
