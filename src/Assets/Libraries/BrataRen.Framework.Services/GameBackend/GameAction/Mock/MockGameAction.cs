/*
 * Ignores the request and reports success at once with a new, empty GSData; onError is never
 * called.
 */
using System;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.GameAction.Mock
{
	public class MockGameAction : IGameAction
	{
		public MockGameAction ()
		{
		}

		#region implemented abstract members of IGameAction

		public void Do (GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError)
		{
			onSuccess (new GameActionResponse(new GSData()));
		}

		#endregion
	}
}
