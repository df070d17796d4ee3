/*
 * Returns the GameSparks authentication adapter only for the exact string "Gamesparks". Any other
 * value, including null or different casing, logs through LogMock and returns the mock.
 */
using BrataRen.Framework.Services.GameBackend.Authentication.GameSparks;
using BrataRen.Framework.Services.GameBackend.Authentication.Mock;

namespace BrataRen.Framework.Services.GameBackend.Authentication
{
	public static class AuthenticationFactory
	{
		public static IAuthentication GetAuthenticationAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new GameSparksAuthentication ();
			}
			
			GameBackendService.LogMock ("[AuthenticationFactory] Using the mock adapter for authentication.");
			return new MockAuthentication ();
		}
	}
}
