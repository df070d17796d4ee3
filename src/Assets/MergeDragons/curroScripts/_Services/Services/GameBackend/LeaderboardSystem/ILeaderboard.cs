/*
 * Contract for one named leaderboard: Update reports through callbacks, SetScore submits a score
 * with a status id and display name, and Rankings exposes the entries as a list.
 */
using BrataRen.Framework.Services.GameBackend.Social;
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.LeaderboardSystem
{
	public interface ILeaderboard
	{
        string Name { get; set; }

		/// <summary>
		/// The four overloads each add one parameter, in the same order as the optional index,
		/// around-me and social arguments of GetLeaderboard.
		/// </summary>
		void Update(Action onSuccess, Action<GameBackendServiceException> onError);
        void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex);
        void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard);
        void Update(Action onSuccess, Action<GameBackendServiceException> onError, int leaderboardIndex, bool isAroundMeLeaderboard, bool isSocial);

        void SetScore(int score, int statusID, string displayName, Action onSuccess, Action<GameBackendServiceException> onError);
        void SetScore(int score, int statusID, string displayName, object customData, Action onSuccess, Action<GameBackendServiceException> onError);

        List<Ranking> Rankings { get; }
    }
}
