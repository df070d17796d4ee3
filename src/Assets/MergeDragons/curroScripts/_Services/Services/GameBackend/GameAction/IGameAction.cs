/*
 * Sends one game action request and reports either a response or a backend exception.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.GameAction
{
    public interface IGameAction
    {
        void Do(GameActionRequest actionRequest, Action<GameActionResponse> onSuccess, Action<GameBackendServiceException> onError);
    }
}
