/*
 * Returns the GameSparks game-action adapter only for the exact string "Gamesparks". Anything
 * else, null included, logs through LogMock and returns the mock, which always succeeds with empty
 * data.
 */
using BrataRen.Framework.Services.GameBackend.GameAction.GameSparks;
using BrataRen.Framework.Services.GameBackend.GameAction.Mock;

namespace BrataRen.Framework.Services.GameBackend.GameAction
{
	public static class GameActionFactory
	{
		public static IGameAction GetGameActionAdapter (string type = null)
		{
			if ("Gamesparks" == type) {
				return new GameSparksGameAction ();
			}

			GameBackendService.LogMock ("[GameActionFactory] Using the mock adapter for game action.");
			return new MockGameAction ();
		}
	}
}
