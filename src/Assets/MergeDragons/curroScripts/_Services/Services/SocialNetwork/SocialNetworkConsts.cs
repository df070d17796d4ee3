/*
 * SDK version string and context name for the social network services.
 */
namespace BrataRen.Framework.Services.SocialNetwork
{
    public static class SocialNetworkServicesConsts
    {
        public const string SDK_VERSION = "2.0.1";
        public const string CONTEXT_NAME = "SocialNetworkService";
    }
}
