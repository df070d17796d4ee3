/*
 * Offline live event backend whose methods each throw NotSupportedException at once, without
 * calling either callback, so callers that get it from the factory must expect the exception
 * instead of an onError call.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventBackendServiceMockImpl : ILiveEventBackendService {
    
    public LiveEventBackendServiceMockImpl()
    {
    }
    
    
    public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError)
    {
      throw new NotSupportedException();
    }
    
    public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError)
    {
      throw new NotSupportedException();
    }
    
    public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError)
    {
      throw new NotSupportedException();
    }
  }
}
