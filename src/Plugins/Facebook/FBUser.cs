namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    /// <summary>
    /// A Facebook user as the Graph API described them: their id and the raw JSON of the answer.
    /// </summary>
    public class FBUser
    {
        public FBUser(string id, string rawData)
        {
            Id = id;
            RawData = rawData;
        }

        public string Id { get; private set; }

        public string RawData { get; private set; }
    }
}
