/*
 * Fetches Facebook profile pictures and app scores through Unity and the Facebook SDK. Extension
 * methods on IFacebook and FBUser route picture requests to the provider's fbPicture object. That
 * object answers from an in-memory cache when an entry is fresh; otherwise it starts a GetPicture
 * download, whose successful result is cached before it reaches the caller. GetPicture and
 * GetScores start their request in the constructor and report back only through the callbacks
 * passed in.
 */
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using BrataRen.Framework.Core;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public static class PictureExtensions
    {
        /// <summary>
        /// Gets current user's profile picture asynchronously. Handles caching.
        /// </summary>
        /// <param name="fbProvider"></param>
        /// <param name="successCallback">Gets called when image ready. (Texture2D image);</param>
        /// <param name="failureCallback">Gets called when failed to fetch image. ();</param>
        public static void GetMyPicture(this IFacebook fbProvider, Action<Texture2D> successCallback, Action failureCallback)
        {
            // Needs a current access token; the signed-in user's id becomes the picture key.
            fbProvider.fbPicture.GetPicture(AccessToken.CurrentAccessToken.UserId, successCallback, failureCallback);
        }

        /// <summary>
        /// Gets facebook user's profile picture asynchronously. Handles caching.
        /// </summary>
        /// <param name="fbProvider"></param>
        /// <param name="facebookId">Target user's facebookId</param>
        /// <param name="successCallback">Gets called when image ready. (Texture2D image);</param>
        /// <param name="failureCallback">Gets called when failed to fetch image</param>
        public static void GetPicture(this IFacebook fbProvider, string facebookId, Action<Texture2D> successCallback, Action failureCallback)
        {
            fbProvider.fbPicture.GetPicture(facebookId, successCallback, failureCallback);
        }

        /// <summary>
        /// Gets facebook user's profile picture asynchronously. Handles caching.
        /// </summary>
        /// <param name="fbUser"></param>
        /// <param name="successCallback">Gets called when image ready. (Texture2D image);</param>
        /// <param name="failureCallback">Gets called when failed to fetch image</param>
        public static void GetPicture(this FBUser fbUser, Action<Texture2D> successCallback, Action failureCallback)
        {
            // Resolves IFacebook from ServiceLocator, so that service must already be registered.
            GetPicture( ServiceLocator.Instance.GetService<IFacebook>(), fbUser.Id, successCallback, failureCallback );
        }
    }

    public class PictureImplementation
    {
        /// <summary>
        /// Age limit for cache entries, compared against differences between TimeUtils.GetTime
        /// values.
        /// </summary>
        private const long PICTURE_CACHE_EXPIRATION_DURATION = 3600; //seconds

        private class TextureCache
        {
            public Texture2D Texture;
            public long      Timestamp;
        }

        /// <summary>
        /// Keyed by Facebook id. Expired entries stay here until a new download for the same id
        /// overwrites them.
        /// </summary>
        private readonly Dictionary<string, TextureCache> _pictureCache = new Dictionary<string, TextureCache>();

        public void WarmupCache(string[] facebookIds)
        {
            // Each id gets no-op callbacks, so failures are ignored and successful downloads only
            // fill the cache.
            for (int i = 0; i < facebookIds.Length; i++)
            {
                GetPicture( facebookIds[i], (res) => { }, () => { });
            }
        }

        public void GetPicture(string facebookId, Action<Texture2D> successCallback, Action failureCallback)
        {
            var cachedTexture = GetCached(facebookId);
            // A fresh hit calls successCallback synchronously, before GetPicture returns; a miss
            // calls it later from the download coroutine.
            if (cachedTexture != null)
            {
                successCallback( cachedTexture.Texture );
            }
			else
            {
				// Call web request only when not cached
                new GetPicture(facebookId, (picture) =>
                {
                    UpdateCache(facebookId, picture);
                    successCallback( picture );
                }, failureCallback);
            }
        }

        private void UpdateCache(string userId, Texture2D texture)
        {
            // Reusing the existing entry object resets its age while keeping one entry per id.
            if (_pictureCache.ContainsKey(userId))
            {
                _pictureCache[userId].Texture = texture;
                _pictureCache[userId].Timestamp = ( long )TimeUtils.GetTime();
            }
            else
            {
                var tc = new TextureCache()
                {
                    Texture = texture,
                    Timestamp = ( long )TimeUtils.GetTime()
                };
                _pictureCache.Add(userId, tc);
            }
        }

        private TextureCache GetCached(string userId)
        {
            TextureCache res = null;
            if (_pictureCache.ContainsKey(userId) && IsStillValid(_pictureCache[userId]))
            {
                res = _pictureCache[userId];
            }
            return res;
        }

        private bool IsStillValid(TextureCache cachedTexture)
        {
            // For example, an entry stored at 1000 is served through 4599 and counts as missing
            // from 4600, because 4600 - 1000 is not below 3600.
            return (( long )TimeUtils.GetTime() - cachedTexture.Timestamp) < PICTURE_CACHE_EXPIRATION_DURATION;
        }
    }

    internal class GetPicture
    {
        private const int PIC_SIZE = 200;

        private readonly Action _failureCallback;
        private readonly Action<Texture2D> _successCallback;

        public GetPicture(string facebookId, Action<Texture2D> successCallback, Action failureCallback)
        {
            _successCallback = successCallback;
            _failureCallback = failureCallback;
            // The request starts here: the coroutine is handed to
            // SceneAttach.SceneAttachment.AttachCoroutine, asking the Graph API picture endpoint
            // for a 200x200 image.
            SceneAttach.SceneAttachment.AttachCoroutine(WaitForPicture(new WWW("https://graph.facebook.com/" + facebookId + "/picture?width=" + PIC_SIZE + "&height=" + PIC_SIZE)));
        }

        private System.Collections.IEnumerator WaitForPicture( WWW www )
        {
            yield return www;
            if (www.error != null)
            {
                _failureCallback();
                yield break;
            }
            var texture = www.texture;
            // An unnamed 8x8 texture is treated as a failed download: it is destroyed and the
            // failure callback runs. If the texture is null without an error, neither callback
            // runs.
            if (texture && texture.name == string.Empty && texture.height == 8 && texture.width == 8)
            {
                UnityEngine.Object.Destroy(texture);
                _failureCallback();
            }
            else if (texture != null)
            {
                _successCallback( texture );
            }
        }
    }

    internal class GetScores
    {
        private readonly Action _failureCallback;
        private readonly Action<Dictionary<string, long>> _successCallback;

        public GetScores(Action<Dictionary<string, long>> successCallback, Action failureCallback)
        {
            _successCallback = successCallback;
            _failureCallback = failureCallback;
            // Requests up to 1000 score entries for the app, each with its score and user fields.
            FB.API(FB.AppId + "/scores?fields=score,user&limit=1000", HttpMethod.GET, Callback);
        }

        private void Callback(IGraphResult fbResult)
        {
            var result = new Dictionary<string, long>();

            if (fbResult.Error == null)
            {
                // The cast to long requires each score to have been parsed as an integer, and a
                // user id appearing twice would make Add throw. An empty data list passes an empty
                // dictionary to the success callback.
                var root = (System.Collections.IDictionary)Json.Deserialize(fbResult.RawResult);
                var data = (System.Collections.IList)root["data"];

                for (int i = 0; i < data.Count; i++)
                {
                    var item = (System.Collections.IDictionary)data[i];
                    var user = (System.Collections.IDictionary)item["user"];
                    result.Add((string)user["id"], (long)item["score"]);
                }

                _successCallback( result );
            }
            else
            {
                _failureCallback();
            }
        }
    }
}
