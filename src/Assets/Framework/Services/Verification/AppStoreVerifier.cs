/*
 * A receipt verifier that builds receipts from dictionary entries and posts them to a fixed
 * endpoint through the base class. Both constructors forward to the base, which either uses the
 * given HTTP adapter or builds one with its own timeout.
 */
namespace BrataRen.Framework.Services.Verification
{
    using BrataRen.Framework.CoroutineController;
    using BrataRen.Framework.Http;
    using System.Collections.Generic;
    
    public class AppStoreVerifier : VerifierAbstract
    {
        public AppStoreVerifier(IHttpAdapter httpAdapter) : base (httpAdapter)
        {
            
        }
        
        public AppStoreVerifier(ICoroutineController coroutineController) : base (coroutineController)
        {
            
        }
        
        public override string GetApiUrl()
        {
            return "https://iap.receipts.example/android";
        }
        
        /// <summary>
        /// Missing keys become empty strings with a log line, and such a receipt then fails the
        /// base validity check in Verify; the signature is always empty here.
        /// </summary>
        public override IReceipt createReceiptFromDictionary(Dictionary<string, string> dict)
        {
            return new Receipt(
                GetReceiptValue(dict, "appId", optional: false),
                GetReceiptValue(dict, "bundleId", optional: false),
                GetReceiptValue(dict, "appVersion", optional: false),
                GetReceiptValue(dict, "userId", optional: false),
                GetReceiptValue(dict, "productId", optional: false),
                GetReceiptValue(dict, "receipt", optional: false),
                string.Empty
            );
        }
    }
}
