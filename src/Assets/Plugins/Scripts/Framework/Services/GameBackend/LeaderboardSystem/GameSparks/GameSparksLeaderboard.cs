/*
 * Fetches leaderboard rankings from the GameSparks backend and submits the current player's score,
 * both through custom log events. The Update overloads fill in defaults and all lead into the
 * five-argument Update. That overload stores the index and flags in fields, so the parameterless
 * Update can repeat the last index and around-me setting. Its response callback clears Rankings
 * and rebuilds it from the list in the script data. SetScore sends score, status, display name and
 * serialized custom data. Results come back only through onSuccess or onError; a failed name,
 * authentication or user ID check calls onError at once and sends nothing.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem.GameSparks
{
  public class GameSparksLeaderboard : ILeaderboard
  {
    /// <summary>
    /// Query settings from the last five-argument Update call. They are written even when
    /// validation then fails, and start as index 0 with both flags false.
    /// </summary>
    private int _index;
    private bool _isAroundMeLeaderboard;
    private bool _isSocial;

    public GameSparksLeaderboard()
    {
      // Starts empty, so callers can read Rankings before the first Update without a null check.
      Rankings = new List<Ranking>();
    }

    public string Name { get; set; }

    public List<Ranking> Rankings { get; set; }

    /// <summary>
    /// Not assigned in this class; SetScore only changes it when something else has set it.
    /// </summary>
    public Ranking CurrentPlayersRanking { get; set; }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError)
    {
      // Replays the stored index and around-me flag, but goes through the four-argument overload,
      // so the social flag becomes false again.
      Update(onSuccess, onError, _index, _isAroundMeLeaderboard);
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex)
    {
      // Forces a plain (not around-me, not social) query for the given index.
      Update(onSuccess, onError, leaderboardIndex, false);
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex,
      bool isAroundMeLeaderboard)
    {
      Update(onSuccess, onError, leaderboardIndex, isAroundMeLeaderboard, false);
    }

    public void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex,
      bool isAroundMeLeaderboard, bool isSocial)
    {
      // Stored before the checks below, so a call that fails validation still changes what the
      // parameterless Update will replay.
      _index = leaderboardIndex;
      _isAroundMeLeaderboard = isAroundMeLeaderboard;
      _isSocial = isSocial;

      if (string.IsNullOrEmpty(Name))
      {
        onError(
          new GameBackendServiceException(
            "You must set a name for the leaderboard before updating its content."));
        return;
      }

      if (!GS.Authenticated)
      {
        onError(
          new GameBackendServiceException(
            "You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
        return;
      }

      var userId_ = GameBackendServiceUtils.GetServogramUserID();

      if (userId_ == null)
      {
        onError(new GameBackendServiceException(
          "Failed to set score for user, because Servogram User ID could not be get from the user service."));
        return;
      }

      // Boolean flags go out as 1 or 0 event attributes, next to the user ID, leaderboard name and
      // index.
      new LogEventRequest()
        .SetEventKey("getLeaderboard")
        .SetEventAttribute("servogramUserID", userId_)
        .SetEventAttribute("leaderboardName", Name)
        .SetEventAttribute("leaderboardIndex", _index)
        .SetEventAttribute("isAroundMeLeaderboard", _isAroundMeLeaderboard ? 1 : 0)
        .SetEventAttribute("isSocial", _isSocial ? 1 : 0)
        .Send((
          (response_) =>
          {
            if (!response_.HasErrors)
            {
              // Cleared only on a successful response, so a failed request leaves the previous
              // rankings in place.
              Rankings.Clear();

              // With no script data the list stays empty and onSuccess is still called.
              if (response_.ScriptData != null)
              {
                foreach (var rankingData_ in response_.ScriptData.GetGSData("result").GetGSDataList("data"))
                {
                  var isItMe_ = false;

                  // An absent or null isCurrentUser value leaves the entry marked as not the
                  // current player.
                  if (rankingData_.ContainsKey("isCurrentUser"))
                  {
                    if (rankingData_.GetBoolean("isCurrentUser").HasValue)
                      isItMe_ = rankingData_.GetBoolean("isCurrentUser").Value;
                  }

                  // Score stays 0 when the key is absent or the conversion throws FormatException.
                  var score_ = 0;
                  if (rankingData_.ContainsKey("score"))
                  {
                    try
                    {
                      score_ = Convert.ToInt32(rankingData_.GetInt("score"));
                    }
                    catch (FormatException)
                    {
                    }
                  }

                  // -1 marks an entry whose rank key is absent, so it can be told apart from real
                  // ranks.
                  var rank_ = -1;
                  if (rankingData_.ContainsKey("rank"))
                  {
                    try
                    {
                      rank_ = Convert.ToInt32(rankingData_.GetInt("rank"));
                    }
                    catch (FormatException)
                    {
                    }
                  }

                  // The status ID arrives as a string and is parsed; for example "3" gives 3,
                  // while a non-numeric string throws FormatException and leaves 0.
                  var statusID_ = 0;
                  try
                  {
                    statusID_ = Convert.ToInt32(rankingData_.GetString("statusID"));
                  }
                  catch (FormatException)
                  {
                  }


                  var ranking_ = new Ranking(rank_, rankingData_.GetString("displayName"),
                    score_, statusID_, isItMe_);

                  // Social user data is read only for social queries, and any exception while
                  // building it is swallowed, so the entry is still added, just without a
                  // SocialUser.
                  if (isSocial)
                  {
                    try
                    {
                      if (rankingData_.ContainsKey("socialUserData"))
                      {
                        ranking_.SocialUser =
                          SocialUser.GetSocialUserFromFriendData(rankingData_.GetGSData("socialUserData"));
                      }
                    }
                    catch (Exception)
                    {
                    }
                  }

                  // Entries keep the order the server sent; no sorting happens on the client.
                  Rankings.Add(ranking_);
                }
              }

              onSuccess();
            }
            else
            {
              // The raw error JSON goes both into the message text and as a separate argument for
              // callers that want to inspect it.
              onError(new GameBackendServiceException(
                "Could not update leaderboard for user. Error details: " + response_.Errors.JSON, response_.Errors.JSON));
            }
          }));
    }

    public void SetScore(int score, int statusID, string displayName, Action onSuccess,
      Action<GameBackendServiceException> onError)
    {
      SetScore(score, statusID, displayName, null, onSuccess, onError);
    }

    public void SetScore(int score, int statusID, string displayName, object customData,
      Action onSuccess,
      Action<GameBackendServiceException> onError)
    {
      // The local entry is updated before the authentication and user checks, so it holds the new
      // score even when nothing is sent or the send fails.
      if (CurrentPlayersRanking != null)
      {
        CurrentPlayersRanking.Score = score;
        CurrentPlayersRanking.StatusID = statusID;
        CurrentPlayersRanking.PlayerName = displayName;
      }

      if (!GS.Authenticated)
      {
        onError(
          new GameBackendServiceException(
            "You are not authenticated to the GameSparks service. You must complete the authentication to continue."));
        return;
      }

      var userId_ = GameBackendServiceUtils.GetServogramUserID();

      if (userId_ == null)
      {
        onError(new GameBackendServiceException(
          "Failed to set score for user, because Servogram User ID could not be get from the user service."));
        return;
      }

      // An empty JSON object is sent when no custom data is given.
      var jsonData_ = "{}";

      try
      {
        if (customData != null)
        {
          // A serialization exception is reported through onError and no request is sent.
          jsonData_ = GSJson.To(customData);
        }
      }
      catch (Exception e_)
      {
        onError(new GameBackendServiceException(e_.Message));
        return;
      }

      // A successful send does not refresh Rankings; call Update afterwards to see the stored
      // score.
      new LogEventRequest()
        .SetEventKey("setScoreFromClient")
        .SetEventAttribute("servogramUserID", userId_)
        .SetEventAttribute("score", score)
        .SetEventAttribute("statusID", statusID)
        .SetEventAttribute("displayName", displayName)
        .SetEventAttribute("data", jsonData_)
        .Send((
          (response_) =>
          {
            if (!response_.HasErrors)
            {
              onSuccess();
            }
            else
            {
              onError(new GameBackendServiceException(
                "Could not set score data for user. Error details: " + response_.Errors.JSON, response_.Errors.JSON));
            }
          }));
    }
  }
}
