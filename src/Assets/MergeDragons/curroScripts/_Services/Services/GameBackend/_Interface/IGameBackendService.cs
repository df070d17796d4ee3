/*
 * Gathers the backend into one service. It inherits authentication, persisted data, player profile
 * and special offers directly, and hands out the social, live event, common, game action and push
 * notification sub-services through getters. Leaderboards arrive through a GetLeaderboard callback
 * rather than a getter, and listeners subscribe per GameBackendServiceEvent.
 */
using System;
using BrataRen.Framework.Services.GameBackend.Persistency;
using BrataRen.Framework.Services.GameBackend.Social;
using BrataRen.Framework.Services.GameBackend.SpecialOffers;
using BrataRen.Framework.Services.GameBackend.PlayerProfile;
using BrataRen.Framework.Services.GameBackend.LeaderboardSystem;
using BrataRen.Framework.Services.GameBackend.Authentication;
using BrataRen.Framework.Services.GameBackend.Common;
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using BrataRen.Framework.Services.GameBackend.GameAction;
using BrataRen.Framework.Services.GameBackend.PushNotification;

namespace BrataRen.Framework.Services.GameBackend
{
    public enum GameBackendServiceEvent
	{
		AUTHENTICATION_SUCCESS,
		AUTHENTICATION_ERROR
	}

    public interface IGameBackendService : IProvider,
        IService,
        IAuthentication,
        IPersistedDatabase,
        IPlayerProfile,
        ISpecialOfferService
    {
        /// <summary>
        /// Defaults are index 0, around-me false and social false, so a call with only a name and
        /// callbacks asks for the plain first leaderboard.
        /// </summary>
        void GetLeaderboard(string leaderboardName, 
			Action<ILeaderboard> onSuccess, Action<GameBackendServiceException> onError,
            int leaderboardIndex = 0,
			bool isAroundMeLeaderboard = false,
            bool isSocial = false);

		ISocial GetSocialManager();
        ILiveEventBackendService GetLiveEventBackendService();
        ICommonBackendSubService GetCommonBackendSubService();
        IGameAction GetGameActionService();
        IPushNotification GetPushNotificationService();

        void AddListener(GameBackendServiceEvent anEvent, Action listener);
		void RemoveListener(GameBackendServiceEvent anEvent, Action listener);

        bool IsAvailable { get; }
    }


}
