/*
 * Offline ILeaderboard that fills a fixed five-entry list and records score changes in memory,
 * calling its callbacks synchronously with no network use. Each Update clears the list, adds four
 * fixed players plus the single shared _currentPlayersRanking object, and then calls onSuccess.
 * Every read of Rankings sorts by score and renumbers the ranks. Because the player's entry is one
 * shared object, a SetScore change shows up in the next read, placed by its score.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend.Social;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem.Mock
{
  public class MockLeaderboard : ILeaderboard
  {
    private List<Ranking> _rankings;
    private Ranking _currentPlayersRanking;

    public MockLeaderboard()
    {
      _rankings = new List<Ranking>();
      // Starts at rank 5 with score 0 and is flagged as the current player; the same instance is
      // re-added on every Update.
      _currentPlayersRanking = new Ranking(5, "Player Name", 0, 2, true);
    }

    public string Name { get; set; }

    public List<Ranking> Rankings
    {
      get
      {
        // Sorts by Ranking.CompareTo (highest score first) and overwrites each Rank with its
        // 1-based position. Example: after SetScore(90, ...) the order is 100, 90, 80, 75, 60 and
        // the player becomes rank 2. List.Sort is not stable, so entries with equal scores may
        // swap places.
        _rankings.Sort();

        for (var i_ = 0; i_ < _rankings.Count; i_++)
        {
          _rankings[i_].Rank = i_ + 1;
        }

        return _rankings;
      }
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError)
    {
      // Index and around-me settings have no effect on the generated list; social users are left
      // off.
      Update(onSuccess, onError, 0, false);
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex)
    {
      Update(onSuccess, onError, leaderboardIndex, false);
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex,
      bool isAroundMeLeaderboard)
    {
      if (Name == null || Name == string.Empty)
      {
        onError(
          new GameBackendServiceException(
            "You must set a name for the leaderboard before updating its content."));
        return;
      }

      // Clears the backing field directly; each later Rankings.Add goes through the getter, which
      // re-sorts the list first.
      _rankings.Clear();

      Rankings.Add(new Ranking(1, "Player #1", 100, 2, false));
      Rankings.Add(new Ranking(2, "Player #2", 80, 2, false));
      Rankings.Add(new Ranking(3, "Player #3", 75, 2, false));
      Rankings.Add(new Ranking(4, "Player #4", 60, 2, false));
      Rankings.Add(_currentPlayersRanking);

      onSuccess();
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex,
      bool isAroundMeLeaderboard, bool isSocial)
    {
      if (Name == null || Name == string.Empty)
      {
        onError(
          new GameBackendServiceException(
            "You must set a name for the leaderboard before updating its content."));
        return;
      }

      _rankings.Clear();

      var ranking1_ = new Ranking(1, "Player #1", 100, 2, false);
      var ranking2_ = new Ranking(2, "Player #2", 80, 2, false);
      var ranking3_ = new Ranking(3, "Player #3", 75, 2, false);
      var ranking4_ = new Ranking(4, "Player #4", 60, 2, false);

      // Social users get IDs "1" to "5", with players 1 and 5 flagged true.
      if (isSocial)
      {
        ranking1_.SocialUser = new SocialUser("1", "Player #1", true, null, false);
        ranking2_.SocialUser = new SocialUser("2", "Player #2", false, null, false);
        ranking3_.SocialUser = new SocialUser("3", "Player #3", false, null, false);
        ranking4_.SocialUser = new SocialUser("4", "Player #4", false, null, false);
        // This SocialUser stays on the shared entry in later non-social updates, because the other
        // overloads never reset it.
        _currentPlayersRanking.SocialUser = new SocialUser("5", "Player Name", true, null, false);
      }

      Rankings.Add(ranking1_);
      Rankings.Add(ranking2_);
      Rankings.Add(ranking3_);
      Rankings.Add(ranking4_);
      Rankings.Add(_currentPlayersRanking);

      onSuccess();
    }

    public void SetScore(int score, int statusID, string displayName, Action onSuccess,
      Action<GameBackendServiceException> onError)
    {
      // Works without a Name and without any earlier Update, unlike the Update methods.
      _currentPlayersRanking.Score = score;
      _currentPlayersRanking.StatusID = statusID;
      _currentPlayersRanking.PlayerName = displayName;

      onSuccess();
    }

    public void SetScore(int score, int statusID, string displayName, object customData, Action onSuccess,
      Action<GameBackendServiceException> onError)
    {
      _currentPlayersRanking.Score = score;
      _currentPlayersRanking.StatusID = statusID;
      _currentPlayersRanking.PlayerName = displayName;

      try
      {
        // The serialized result is thrown away; the call only checks that serialization succeeds,
        // and the score fields above are already changed if it fails.
        GSJson.To(customData);
      }
      catch (Exception e)
      {
        onError(new GameBackendServiceException(e.Message));
        return;
      }

      onSuccess();
    }
  }
}
