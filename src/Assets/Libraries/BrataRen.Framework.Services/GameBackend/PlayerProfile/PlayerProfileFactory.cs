using BrataRen.Framework.Services.GameBackend.PlayerProfile.GameSparks;
using BrataRen.Framework.Services.GameBackend.PlayerProfile.Mock;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
	public static class PlayerProfileFactory
	{
		public static IPlayerProfile GetPlayerProfileAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new GameSparksPlayerProfile ();
			}

			GameBackendService.LogMock ("[PlayerProfileFactory] Using the mock adapter for the player profile.");
			return new MockPlayerProfile ();
		}
	}
}
