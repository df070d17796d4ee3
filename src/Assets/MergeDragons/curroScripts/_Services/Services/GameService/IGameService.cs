using System;

using UnityEngine.SocialPlatforms;

namespace BrataRen.Framework.Services.GameService
{
	//-------------------------------------------------------------------------
	/// <summary>
	///
	/// Interface for Game Service. Game services supports IOS Game Center 
	/// and Android Google Services.
	///
	/// </summary>
	//-------------------------------------------------------------------------

	public interface IGameService
		: IProvider,
		IService
	{
		// Event handling: 

		//! \brief \a Occurs when Authenticate method is invoked
		event EventHandler                  OnAuthenticate;

		//! \brief \a Occurs when Rank is loaded
		event EventHandler<RankContainer>          OnRankAcquired;

        //! \brief \a Gets Authentication state
		bool    isAuthenticated { get; }

		//! @brief game_services: Rank at which player stands
		int 	PlayerRank { get; }


		//! @brief game_services: Number of ranks
		int 	TotalRanks { get; }

		//! \brief \a Called to initialize authentication on a backend service
		void Authenticate();

		//! \brief \a Called to disconnect from a backend service
		void SignOut();

        void ShowAchievements();

		void ShowLeaderboard();

		/// <summary>
		/// Score is a long here, matching IHighScore, whereas ILeaderboard.SetScore takes an int.
		/// </summary>
		void PostScore(long score);

		void SyncPlayerData ();



		/// <summary>
		/// Results come only through the callback, so the arrays are not available when the call
		/// returns.
		/// </summary>
		void LoadReportedAchievements( Action<IAchievement[]> callback );
		void LoadAllAchievements( Action<IAchievementDescription[]> callback );
	}
}
