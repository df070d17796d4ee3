/*
 * Returns a GameSparksLeaderboard only for the exact, case-sensitive type "Gamesparks"; null or
 * any other value logs a notice and returns a MockLeaderboard.
 */
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem.GameSparks;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem.Mock;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
  public static class LeaderboardFactory
  {
    public static ILeaderboard GetLeaderboardAdapter(string type = null)
    {
      if ("Gamesparks" == type)
      {
        return new GameSparksLeaderboard();
      }

      GameBackendService.LogMock(
        "[LeaderboardFactory] Using the mock adapter for the leaderboard.");

      return new MockLeaderboard();
    }
  }
}
