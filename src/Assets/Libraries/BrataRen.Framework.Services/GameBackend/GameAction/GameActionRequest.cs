/*
 * Carries a game action's type string and GameSparks request data, which GameSparksGameAction
 * sends as event attributes.
 */
using System;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.GameAction
{
	public class GameActionRequest
	{
		public string Type;
		public GSRequestData Data;
		
		public GameActionRequest(string type, GSRequestData data) {
			this.Type = type;
			this.Data = data;
		}
	}
}
