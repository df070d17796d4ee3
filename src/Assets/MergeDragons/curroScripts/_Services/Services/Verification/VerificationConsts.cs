/*
 * Constants for receipt verification: platform names, a log prefix, the dictionary keys for
 * receipt fields and the endpoint used for calls.
 */
namespace BrataRen.Framework.Services.Verification
{
    public static class VerifierConsts
    {
        public const string SDK_VERSION = "2.0.1";

        public const string PLATFORM_IOS = "ios";
        public const string PLATFORM_ANDROID = "android";
        public const string PLATFORM_UNKNOWN = "unknown";

        public const string LOG_PREFIX = "[IappVerifier] ";

        /// <summary>
        /// Each key string is spelled exactly like the matching IReceipt property name, from appId
        /// to signature.
        /// </summary>
        public const string RECEIPT_KEY_APPID = "appId";
        public const string RECEIPT_KEY_BUNDLEID = "bundleId";
        public const string RECEIPT_KEY_APPVERSION = "appVersion";
        public const string RECEIPT_KEY_USERID = "userId";
        public const string RECEIPT_KEY_PRODUCTID = "productId";
        public const string RECEIPT_KEY_RECEIPT = "receipt";
        public const string RECEIPT_KEY_SIGNATURE = "signature";

        // Iap receipt validation Service endpoints #
        private const string ENDPOINT_PRODUCTION_URL = "https://iap.backend.example";
        private const string ENDPOINT_SANDBOX_URL = "https://iap-sandbox.backend.example";

        private const string ENDPOINT_URL_POSTFIX_IOS = "/ios";
        private const string ENDPOINT_URL_POSTFIX_ANDROID = "/android";
        private const string ENDPOINT_URL_POSTFIX_AMAZON = "/amazon";

        /// <summary>
        /// API_ENDPOINT joins the production base with the Android suffix; as a const it is fixed
        /// at compile time, whatever platform the build targets.
        /// </summary>
        public const string API_ENDPOINT = ENDPOINT_PRODUCTION_URL + ENDPOINT_URL_POSTFIX_ANDROID;
    }
}
