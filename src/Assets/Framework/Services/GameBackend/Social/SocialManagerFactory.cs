/*
 * Chooses the ISocial implementation from two case-sensitive strings. facebook with Gamesparks
 * yields a SocialManager around the GameSparks adapter, and facebook with any other adapter type,
 * null included, yields the mock adapter directly. Any other social type yields null, so callers
 * must check the result.
 */
namespace BrataRen.Framework.Services.GameBackend.Social
{
	using BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.GameSparks;
	using BrataRen.Framework.Services.GameBackend.Social.Adapter.Facebook.Mock;
	using BrataRen.Framework.Services.SocialNetwork.Facebook;
	
	public static class SocialManagerFactory{
		public static ISocial GetSocialManager (string socialType, string adapterType = null){
			if ("facebook" == socialType)
			{
				if ("Gamesparks" == adapterType)
				{
					// The GameSparks adapter needs IFacebook from the service locator, so Facebook
					// must be registered before this call or null is returned.
					if (!ServiceLocator.Instance.HasService<IFacebook>())
					{
						GameBackendService.Log("Facebook services required for Social integrations. Please initialize Facebook first.");
						
						return null;
					}
					
					return new SocialManager(new GameSparksFacebookAdapter(ServiceLocator.Instance.GetService<IFacebook>()));
				}

				GameBackendService.LogMock("[SocialManagerFactory] Using the mock adapter for the Facebook social adapter.");

				return new MockFacebookAdapter();
			}

			GameBackendService.Log("Social network type " + socialType + " is not supported!");

			return null;
		}
	}
}
