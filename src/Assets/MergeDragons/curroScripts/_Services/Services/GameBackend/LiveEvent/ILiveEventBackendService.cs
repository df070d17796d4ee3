/*
 * Looks up live events by id or as the active one, answering with a LiveEventRO or a bool through
 * callbacks.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
    /// <summary>
    /// NOT_STARTED is 0 and so the default value; TEASER sits between it and STARTED.
    /// </summary>
    public enum EnumLiveEventStatus
    {
        NOT_STARTED,
        TEASER,
        STARTED,
        ENDED,
    }

    public interface ILiveEventBackendService
    {
        void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError);
        void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError);
        void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError);
    }
}
