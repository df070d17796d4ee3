/*
 * Reads live event data from GameSparks by sending custom log events and unpacking the script data
 * under result.data. GetLiveEvent and GetActiveLiveEvent turn the liveEventData object's JSON into
 * a LiveEventRO with Newtonsoft. IsLiveEventActive reads a single boolean flag instead. Each call
 * is asynchronous and answers only through onSuccess or onError.
 */
using System;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.GameBackend.LiveEvent
{
  public class LiveEventBackendServiceGameSparksImpl : ILiveEventBackendService {
    
    public LiveEventBackendServiceGameSparksImpl()
    {
    }
    
    
    public void GetLiveEvent(string i_id, Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError)
    {
      new LogEventRequest()
        .SetEventKey("liveEventGet")
        .SetEventAttribute("liveEventID", i_id)
        .Send((
          (response_) =>
          {
            if (!response_.HasErrors)
            {
              // JSON keys must match LiveEventRO member names to be filled; by Newtonsoft's
              // default, keys with no matching member are ignored.
              onSuccess(JsonConvert.DeserializeObject<LiveEventRO>(
                response_.ScriptData
                .GetGSData("result")
                .GetGSData("data")
                .GetGSData("liveEventData")
                .JSON));
            }
            else
            {
              onError(new GameBackendServiceException(
                "Cannot get live event data. Error details: " + response_.Errors.JSON, response_.Errors.JSON));
            }
          }));
    }
    
    public void GetActiveLiveEvent(Action<LiveEventRO> onSuccess, Action<GameBackendServiceException> onError)
    {
      new LogEventRequest()
        .SetEventKey("liveEventGetActive")
        .SetEventAttribute("appVersion", Application.version)
        .Send((
          (response_) =>
          {
            if (!response_.HasErrors)
            {
              onSuccess(JsonConvert.DeserializeObject<LiveEventRO>(
                response_.ScriptData.GetGSData("result").GetGSData("data").GetGSData("liveEventData").JSON));
            }
            else
            {
              onError(new GameBackendServiceException(
                "Cannot get active live event data. Error details: " + response_.Errors.JSON, response_.Errors.JSON));
            }
          }));
    }
    
    public void IsLiveEventActive(string i_id, Action<bool> onSuccess, Action<GameBackendServiceException> onError)
    {
      new LogEventRequest()
        .SetEventKey("liveEventIsActive")
        .SetEventAttribute("liveEventID", i_id)
        .Send((
          (response_) =>
          {
            if (!response_.HasErrors)
            {
              var isActive = response_.ScriptData.GetGSData("result").GetGSData("data").GetBoolean("isActive");
              // An absent or null isActive value is reported as false through onSuccess, not as an
              // error.
              onSuccess(isActive.HasValue && isActive.Value);
            }
            else
            {
              onError(new GameBackendServiceException(
                "Cannot get live event is active flag. Error details: " + response_.Errors.JSON, response_.Errors.JSON));
            }
          }));
    }
  }
}
