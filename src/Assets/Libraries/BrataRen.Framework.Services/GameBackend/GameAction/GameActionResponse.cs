/*
 * Wraps the result.data object returned for a game action.
 */
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.GameAction
{
	public class GameActionResponse
	{
		public GSData Data;
		
		public GameActionResponse(GSData data) {
			this.Data = data;
		}
	}
}
