/*
 * Holds a profile flag key and the events a Facebook adapter raises, from login to provider
 * errors.
 */
namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
    public static class FacebookAdapterServiceConsts
    {
        public const string FACEBOOK_DETAILED_PROFILE_FLAG = "FacebookDetailedProfileFlag";
    }

    public enum FacebookEvent
    {
        LOGGED_IN,
        LOGGED_OUT,
        SCORE_UPDATE,
        INIT_COMPLETE,
        FACEBOOK_PROVIDER_ERROR
    }
}
