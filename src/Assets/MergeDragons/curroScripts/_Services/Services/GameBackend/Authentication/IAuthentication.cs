/*
 * Backend sign-in contract whose results come back through success and error callbacks;
 * IsPlayerActive reports a bool plus a string.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.Authentication
{
    public interface IAuthentication
    {
        bool IsAuthenticated { get; }
        void Authenticate(Action onSuccess, Action<GameBackendServiceException> onError);
        void IsPlayerActive(Action<bool, string> onSuccess, Action<GameBackendServiceException> onError);
    }
}
