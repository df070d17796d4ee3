/*
 * Plain mutable record of the purchase fields that verifiers validate and post.
 * createReceiptFromDictionary implementations build it, and VerifierAbstract reads every field
 * except the signature when checking and encoding.
 */
namespace BrataRen.Framework.Services.Verification
{
    public class Receipt : IReceipt
    {
        public Receipt(string appId, string bundleId, string appVersion, string userId, string productId, string receipt, string signature="")
        {
            this.appId = appId;
            this.userId = userId;
            this.receipt = receipt;
            this.bundleId = bundleId;
            this.productId = productId;
            this.appVersion = appVersion;
            this.signature = signature;
        }

        public string appId { get; set; }
        public string bundleId { get; set; }
        public string appVersion { get; set; }
        public string userId { get; set; }
        public string productId { get; set; }
        public string receipt { get; set; }
        public string signature { get; set; }
    }
}
