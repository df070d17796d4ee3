/*
 * Social connection contract plus two enums that split users by whether they have the app.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social
{
    public enum FilterType
    {
        ALL,
        APP_USERS,
        NON_APP_USERS
    }

    public enum FriendListType
    {
        INSTALLED,
        NOT_INSTALLED
    }

    public interface ISocial
    {
        bool IsConnected
        {
            get;
        }

		void Connect(Action<ISocialUser> onSuccess, Action<GameBackendServiceException> onError);
		void RequestGameFriendList(Action<ISocialUser[]> onSuccess, Action<GameBackendServiceException> onError);
        /// <summary>
        /// Every AppInvite parameter is optional and defaults to null, so a caller may pass no
        /// options or callbacks; onSuccess receives a string array.
        /// </summary>
        void AppInvite(Dictionary<string, object> options = null, Action<string[]> onSuccess = null, Action<GameBackendServiceException> onError = null);
    }
}
