/*
 * Sets the player's display name, optionally requiring it to be unique, and fetches
 * PlayerProfileData through callbacks; the shorter SetDisplayName leaves out the uniqueness flag.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.PlayerProfile
{
    public interface IPlayerProfile
    {
        void SetDisplayName(string displayName, Action onSuccess, Action<GameBackendServiceException> onError);
        void SetDisplayName(string displayName, bool shouldBeUnique, Action onSuccess, Action<GameBackendServiceException> onError);
        void GetPlayerProfileData(Action<PlayerProfileData> onSuccess, Action<GameBackendServiceException> onError);
    }
}
