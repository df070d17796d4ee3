/*
 * Holds one leaderboard entry: rank, display name, score, status ID, an optional social user and a
 * read-only flag marking the current player. CompareTo puts higher scores first, so List.Sort
 * yields descending score order.
 */
using System;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
  public class Ranking : IComparable<Ranking>
  {
    private bool _itIsMe;

    public Ranking(int rank, string playerName, int score, int statusID, bool itIsMe = false)
    {
      Rank = rank;
      PlayerName = playerName;
      Score = score;
      StatusID = statusID;
      _itIsMe = itIsMe;
    }

    public int Rank { get; set; }
    public string PlayerName { get; set; }
    public int Score { get; set; }
    public int StatusID { get; set; }
    public ISocialUser SocialUser { get; set; }

    public bool ItIsMe
    {
      get { return _itIsMe; }
    }

    public int CompareTo(Ranking otherRanking)
    {
      // Compares the other score to this one, for example 80.CompareTo(100) is negative, so 100
      // sorts before 80; a null argument throws NullReferenceException.
      return otherRanking.Score.CompareTo(Score);
    }
  }
}
