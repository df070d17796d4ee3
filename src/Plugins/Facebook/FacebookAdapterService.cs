using System;
using System.Collections;
using System.Collections.Generic;

using Facebook.MiniJSON;
using Facebook.Unity;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// Facebook for the game over the Facebook SDK: sign-in with the given read permissions, the signed-in user and their friends,
    /// scores, pictures, app requests and invites, and events for the listeners.
    /// </summary>
    public class FacebookAdapterService : IFacebook
    {
        private const string GRAPH_QUERY_ME = "me?fields=id,name";
        private const string GRAPH_QUERY_ME_DETAILED = "me?fields=id,name,first_name,last_name,email,gender,birthday,locale";
        private const string GRAPH_QUERY_FRIENDS = "me/friends?fields=id,name&limit=1000";

        private readonly string[] _permissions;
        private readonly Dictionary<FacebookEvent, List<Action>> _listeners = new Dictionary<FacebookEvent, List<Action>>();

        private FBUser _me;
        private FBUser[] _friends = new FBUser[0];

        public FacebookAdapterService(string[] permissions)
        {
            _permissions = permissions;
            fbPicture = new PictureImplementation();
            fbScore = new ScoreImplementation();
        }

        public PictureImplementation fbPicture { get; set; }

        public ScoreImplementation fbScore { get; set; }

        public void Awake() { }

        public void Start() { }

        public void Destroy()
        {
            _listeners.Clear();
        }

        public void Initialize()
        {
            FB.Init(() =>
            {
                FireListeners(FacebookEvent.INIT_COMPLETE);
                if (FB.IsLoggedIn)
                {
                    OnLoggedIn(null);
                }
            });
        }

        /// <summary>
        /// Signs in; failure tells whether the user cancelled.
        /// </summary>
        public void Login(Action success, Action<bool> failure)
        {
            FB.LogInWithReadPermissions(_permissions, (result) =>
            {
                if (FB.IsLoggedIn && string.IsNullOrEmpty(result.Error))
                {
                    OnLoggedIn(success);
                }
                else
                {
                    FireListeners(FacebookEvent.FACEBOOK_PROVIDER_ERROR);
                    failure(result.Cancelled);
                }
            });
        }

        public void Logout(Action success, Action failure)
        {
            FB.LogOut();
            _me = null;
            _friends = new FBUser[0];
            FireListeners(FacebookEvent.LOGGED_OUT);
            success();
        }

        public bool IsLoggedIn()
        {
            return FB.IsLoggedIn;
        }

        public FBUser GetMe()
        {
            return _me;
        }

        public FBUser GetFriend(string id)
        {
            return Array.Find(_friends, (friend) => friend.Id == id);
        }

        public FBUser[] GetFriends()
        {
            return _friends;
        }

        public void AddListener(FacebookEvent anEvent, Action listener)
        {
            if (!_listeners.ContainsKey(anEvent))
            {
                _listeners.Add(anEvent, new List<Action>());
            }
            _listeners[anEvent].Add(listener);
        }

        public void RemoveListener(FacebookEvent anEvent, Action listener)
        {
            if (_listeners.ContainsKey(anEvent))
            {
                _listeners[anEvent].Remove(listener);
            }
        }

        public void UpdateFBScore()
        {
            fbScore.UpdateScores(() => FireListeners(FacebookEvent.SCORE_UPDATE), () => FireListeners(FacebookEvent.FACEBOOK_PROVIDER_ERROR));
        }

        public string GetCurrentAccessToken()
        {
            return AccessToken.CurrentAccessToken != null ? AccessToken.CurrentAccessToken.TokenString : null;
        }

        public void RefreshFriends()
        {
            FB.API(GRAPH_QUERY_FRIENDS, HttpMethod.GET, (result) =>
            {
                if (!string.IsNullOrEmpty(result.Error))
                {
                    FireListeners(FacebookEvent.FACEBOOK_PROVIDER_ERROR);
                    return;
                }
                List<FBUser> friends = new List<FBUser>();
                IDictionary root = Json.Deserialize(result.RawResult) as IDictionary;
                IList data = root != null ? root["data"] as IList : null;
                if (data != null)
                {
                    foreach (object item in data)
                    {
                        IDictionary friend = (IDictionary)item;
                        friends.Add(new FBUser((string)friend["id"], Json.Serialize(friend)));
                    }
                }
                _friends = friends.ToArray();
            });
        }

        /// <summary>
        /// Sends an app request; onComplete gets the ids of the users it went to.
        /// </summary>
        public void SendAppRequest(string message, string[] friendIds = null, object payload = null, object[] filters = null, string[] excludeIds = null, Action<string[]> onComplete = null, Action onFail = null)
        {
            FB.AppRequest(message, friendIds, filters, excludeIds, null, payload != null ? Json.Serialize(payload) : "", "", (result) =>
            {
                if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                {
                    if (onFail != null)
                    {
                        onFail();
                    }
                    return;
                }
                List<string> to = new List<string>();
                IDictionary root = Json.Deserialize(result.RawResult) as IDictionary;
                IList recipients = root != null && root.Contains("to") ? root["to"] as IList : null;
                if (recipients != null)
                {
                    foreach (object recipient in recipients)
                    {
                        to.Add(recipient.ToString());
                    }
                }
                if (onComplete != null)
                {
                    onComplete(to.ToArray());
                }
            });
        }

        public void SendAppInvite(string appLinkUrl, string previewImageUrl, FacebookDelegate<IAppInviteResult> callback = null)
        {
            FB.Mobile.AppInvite(new Uri(appLinkUrl), previewImageUrl != null ? new Uri(previewImageUrl) : null, callback);
        }

        /// <summary>
        /// Reads the signed-in user (with the detailed profile when the "SocialNetworkService" context asks for it), then their friends.
        /// </summary>
        private void OnLoggedIn(Action success)
        {
            object detailedProfile = Context.Context.GetInstance().GetData(SocialNetworkServicesConsts.CONTEXT_NAME, FacebookAdapterServiceConsts.FACEBOOK_DETAILED_PROFILE_FLAG);
            string query = (detailedProfile is bool && (bool)detailedProfile) ? GRAPH_QUERY_ME_DETAILED : GRAPH_QUERY_ME;
            FB.API(query, HttpMethod.GET, (result) =>
            {
                if (string.IsNullOrEmpty(result.Error))
                {
                    IDictionary me = Json.Deserialize(result.RawResult) as IDictionary;
                    _me = new FBUser(me != null ? me["id"] as string : null, result.RawResult);
                }
                RefreshFriends();
                if (success != null)
                {
                    success();
                }
                FireListeners(FacebookEvent.LOGGED_IN);
            });
        }

        private void FireListeners(FacebookEvent anEvent)
        {
            if (_listeners.ContainsKey(anEvent))
            {
                foreach (Action listener in _listeners[anEvent].ToArray())
                {
                    listener();
                }
            }
        }
    }
}
