/*
 * Read-write profile of a user on a social network: ids, network type, online and invited flags,
 * display name, avatar URL, and a string dictionary for extra data.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.GameBackend.Social
{
    public interface ISocialUser
    {
        string Id { get; set; }
        string SocialNetworkUserId { get; set; }
        string SocialNetworkType { get; set; }
        bool IsOnline { get; set; }
        string Name { get; set; }
        string AvatarUrl { get; set; }
        bool IsInvited { get; set; }

        /// <summary>
        /// Stores additional data for social network users.
        /// </summary>
        IDictionary<string, string> Data { get; set; }
    }
}
