/*
 * Holds one social-network user and builds it from a GameSparks friend entry. The constructors set
 * the basic fields, while SocialNetworkType and SocialNetworkUserId stay null until a caller that
 * can read them fills them in.
 */
namespace BrataRen.Framework.Services.GameBackend.Social
{
	using GameSparks.Api.Responses;
	using GameSparks.Core;
	using System.Collections.Generic;

	public class SocialUser : ISocialUser
	{

		public SocialUser ()
		{
			
		}

		public SocialUser (string id, string name, bool isOnline, string avatarUrl, bool isInvited)
		{
			this.Id = id;
			this.Name = name;
			this.IsOnline = isOnline;
			this.AvatarUrl = avatarUrl;
			this.IsInvited = isInvited;
		}

		/// <summary>
		/// Same as the five-argument constructor but also attaches the extra string data; the other
		/// constructors leave Data null.
		/// </summary>
		public SocialUser (string id, string name, bool isOnline, string avatarUrl, bool isInvited, IDictionary<string, string> data)
		{
			this.Id = id;
			this.Name = name;
			this.IsOnline = isOnline;
			this.AvatarUrl = avatarUrl;
			this.IsInvited = isInvited;
			this.Data = data;
		}
		
		public string Id { get; set; }

		public string SocialNetworkUserId { get; set; }

		public string SocialNetworkType { get; set; }

		public bool IsOnline { get; set;}

		public string Name { get; set; }

		public string AvatarUrl { get; set; }

		public bool IsInvited { get; set; }

		public IDictionary<string, string> Data { get; set; }

		/// <summary>
		/// Turns one friend entry into a SocialUser, or logs and returns null when reading the
		/// entry throws, for example when its data object cannot be read and cast as a JSON object.
		/// </summary>
		public static SocialUser GetSocialUserFromFriendData(GSData friend)
		{

			IDictionary<string, object> data = new Dictionary<string, object>();
			IDictionary<string, string> dataTranslated = new Dictionary<string, string>();

			try
			{
				var jsonData = friend.GetGSData("data").JSON;

				// The nested data object is reserialized to JSON and parsed back into a plain
				// dictionary so its values can be flattened to strings.
				data = (Dictionary<string, object>)GSJson.From(jsonData);
				
				foreach(var item in data.Keys)
				{
					// Null values are dropped and the rest are stringified, so data {"level": 5,
					// "tag": null} becomes {"level": "5"}.
					if (null != data[item])
					{
						dataTranslated.Add(item, data[item].ToString());
					}
				}

				bool? isOnline = friend.GetBoolean("isOnline");
				bool? isInvited = friend.GetBoolean("isInvited");

				// Missing flags default to false so the non-nullable constructor parameters can
				// take them.
				if(null == isOnline)
				{
					isOnline = false;
				}
				if(null == isInvited)
				{
					isInvited = false;	
				}
				
				var socialUser = new SocialUser(
					friend.GetString("id"), 
					friend.GetString("name"), 
					isOnline.Value,
					friend.GetString("avatarUrl"), 
					isInvited.Value,
					dataTranslated
				);

				// Read separately so a failure here is only logged and does not discard the user
				// built above.
				try
				{
					socialUser.SocialNetworkType = friend.GetString("socialConnectionType");
				}
				catch(System.Exception e)
				{
					GameBackendService.Log("Could not get the social connection type from the 'GetSocialUserFromFriendData' call. Error details: " + e.Message);
				}

				try
				{
					socialUser.SocialNetworkUserId = friend.GetString("socialUserID");
				}
				catch(System.Exception e)
				{
					GameBackendService.Log("Could not get the social user ID from the 'GetSocialUserFromFriendData' call. Error details: " + e.Message);
				}
				
				return socialUser;
			}
			catch(System.Exception e)
			{
				GameBackendService.Log("Could not parse custom data for friend. Error details: " + e.Message);
			}

			return null;
		}
	}
}
