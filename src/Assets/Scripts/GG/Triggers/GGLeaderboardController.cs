/*
 * Submits competition scores to a backend leaderboard, keeping the saved cumulative score in step
 * with the player's leaderboard entry. SetScore adds the new score to the local total when one
 * exists, then fetches the leaderboard and reconciles. A negative local total counts as unset and
 * is rebuilt from the leaderboard, and a higher leaderboard score overrides it. The total is
 * posted under PlayerName, which is generated randomly on first use and regenerated, with a
 * zero-point resubmit, when the backend rejects it.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Services.GameBackend;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.EventsKind2
{
	public class GGLeaderboardController : Singleton<GGLeaderboardController>
	{
		/// <summary>
		/// Static and shared by all calls; an empty value means no name has been generated yet.
		/// </summary>
		public static string PlayerName = string.Empty;

		public void SetScore(string leaderboardKey, string liveEventId, int newScore, bool isOnlyChangingUserName)
		{
			// This is captured before the increment, and the callback below compares against this
			// earlier value.
			int localCumulativeScore = Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore;

			// A negative total means no local score yet, so the leaderboard decides it in the
			// callback.
			if (localCumulativeScore >= 0)
			{
				Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore += newScore;
				GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
			}

			GGServices.GetGameBackendService().GetLeaderboard(leaderboardKey, (leaderboard) =>
			{
				if(PlayerName == string.Empty)
				{
					PlayerName = GGUtils.GenerateRandomPlayerName();
				}

				//Find player's current score from leaderboard
				bool playerPlaceFound = false;
				int playerPlace = 0;
				for(int i = 0; i < leaderboard.Rankings.Count; i++)
				{
					Ranking r = leaderboard.Rankings[i];
					// Despite its name, playerPlace holds the score of the entry marked as the
					// player; if several are marked, the last one wins.
					if(r.ItIsMe)
					{
						playerPlaceFound = true;
						playerPlace = r.Score;
					}
				}

				//no local score yet: take the leaderboard score plus the new score, or just the new score, and save it
				if(localCumulativeScore < 0)
				{
					if(playerPlaceFound)
					{
						Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = playerPlace + newScore;
					}
					else
					{
						Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = newScore;
					}
					GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
				}

				//take higher score and set that as the cumulative and save the game
				if (playerPlaceFound && playerPlace > localCumulativeScore)
				{
					Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore = playerPlace + newScore;
					GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
				}

				//set score to the leaderboard
				leaderboard.SetScore(Singleton<GGEventManager>.Instance.GetCurrentCompetitionSaveData().m_cumulativeScore,
					3,
					PlayerName,
					new Dictionary<string, string>
					{
						{"liveEventID",liveEventId}
					},
					() => 
				{
					Debug.Log("Score successfully set");
				},
					OnSetScoreError
				);

			}, OnGetScoresError);
		
		}

		/// <summary>
		/// Passes the callback straight to the backend, with only the shared error logger on
		/// failure.
		/// </summary>
		public void GetLeaderboardScores(string leaderboardKey, Action<ILeaderboard> OnGetScoresSuccessCallback)
		{
			GGServices.GetGameBackendService().GetLeaderboard(leaderboardKey, OnGetScoresSuccessCallback, OnGetScoresError);
		}

		private void OnSetScoreError(GameBackendServiceException ex)
		{
			Debug.Log("Could not set score. " + ex.Message);
			// A prohibited display name gets a new random name and a resubmit that adds zero,
			// leaving the saved total unchanged.
			if(ex.Message.Contains("ERROR_DISPLAY_NAME_PROHIBITED"))
			{
				PlayerName = GGUtils.GenerateRandomPlayerName();
				string leaderboardKey = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().leaderboard_key;
				string liveEventId = Singleton<GGEventManager>.Instance.GetCompetitionDefinition().GetEventData().live_event_id;
				SetScore(leaderboardKey, liveEventId,0, true);
			}
		}

		private void OnGetScoresError(GameBackendServiceException ex)
		{
			Debug.Log("Could not get leaderboard. " + ex.Message);
		}
	}
}
