using BrataRen.Framework.Services.GameBackend.PushNotification.GameSparks;
using BrataRen.Framework.Services.GameBackend.PushNotification.Mock;

namespace BrataRen.Framework.Services.GameBackend.PushNotification
{
	public static class PushNotificationFactory
	{
		public static IPushNotification GetPushNotificationAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new GameSparksPushNotification ();
			}

			GameBackendService.LogMock ("[PushNotificationFactory] Using the mock adapter for push notifications.");
			return new MockPushNotification ();
		}
	}
}
