/*
 * Picks the live event backend: the GameSparks implementation only for the exact type
 * "Gamesparks", otherwise logs a notice and returns an implementation whose methods all throw
 * NotSupportedException.
 */
using BrataRen.Framework.Services.GameBackend.LiveEvent;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
  public static class LiveEventBackendServiceFactory
  {
    public static ILiveEventBackendService GetLiveEventBakendServiceAdapter(string type = null)
    {
      if ("Gamesparks" == type)
      {
        return new LiveEventBackendServiceGameSparksImpl();
      }

      GameBackendService.LogMock(
        "[LiveEventBackendServiceFactory] Using the mock adapter for the live event.");

      return new LiveEventBackendServiceMockImpl();
    }
  }
}
