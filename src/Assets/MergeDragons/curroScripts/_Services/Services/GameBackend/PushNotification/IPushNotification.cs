/*
 * Registers a push id; onSuccess receives a string.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.PushNotification
{
    public interface IPushNotification
    {
        void RegisterClient(string pushId, Action<string> onSuccess, Action<GameBackendServiceException> onError);
    }
}
