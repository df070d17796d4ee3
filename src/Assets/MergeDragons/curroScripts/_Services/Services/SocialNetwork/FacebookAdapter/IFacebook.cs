/*
 * Facebook service contract: it initializes, logs in and out, reads the current user and friends
 * as FBUser, updates scores, and sends app requests and invites. Listeners attach per
 * FacebookEvent.
 */
using System;

using UnityEngine;

using Facebook.Unity;
using BrataRen.Framework.Services.GameBackend.Social;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// Facebook Service Interface which provides Facebook features to the game.
    /// </summary>
    public interface IFacebook : 
        IService,
        IFacebookPictures,
        IFacebookScores
    {
        void Initialize();
        /// <summary>
        /// Login's failure callback receives a bool, while Logout's failure takes no argument.
        /// </summary>
        void Login(Action success, Action<bool> failure);
        void Logout(Action success, Action failure);
        bool IsLoggedIn();
        FBUser GetMe();
        FBUser GetFriend(string id);
        FBUser[] GetFriends();
        void AddListener(FacebookEvent anEvent, Action listener);
        void RemoveListener(FacebookEvent anEvent, Action listener);
        void UpdateFBScore();
        string GetCurrentAccessToken();
        void RefreshFriends();
        /// <summary>
        /// Only message is required; the other six parameters default to null.
        /// </summary>
        void SendAppRequest(string message, string[] friendIds = null, object payload = null, object[] filters = null, string[] excludeIds = null, Action<string[]> onComplete = null, Action onFail = null);
        void SendAppInvite(string appLinkUrl, string previewImageUrl, FacebookDelegate<IAppInviteResult> callback = null);
    }
}
