using System;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Interface of verification receipt.
    /// </summary>
    public interface IReceipt
    {
        /// <summary>
        /// Id of your application.
        /// </summary>
        string appId
        {
            // Every member is get-only, so a receipt cannot be changed after creation.
            // VerifierConsts.RECEIPT_KEY_* names the matching dictionary keys for
            // createReceiptFromDictionary.
            get;
        }

        /// <summary>
        /// Id of the actual token holder.
        /// </summary>
		string userId
        {
            get;
        }

        /// <summary>
        /// Package identifier of your application.
        /// </summary>
        string bundleId
        {
            get;
        }

        /// <summary>
        /// Version of your application.
        /// </summary>
        string appVersion
        {
            get;
        }

        /// <summary>
        /// Not platform specific product id.
        /// </summary>
        string productId
        {
            get;
        }

        /// <summary>
        /// Base64 encoded receipt of the app-store.
        /// </summary>
        string receipt
        {
            get;
        }

        /// <summary>
        /// signature String(Only Android).
        /// </summary>
        string signature
        {
            get;
        }
    }
}
