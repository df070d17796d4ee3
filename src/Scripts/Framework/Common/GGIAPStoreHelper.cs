/*
 * Checks Android store purchases with a server-side verifier and filters offers by A/B test tags.
 * Init must run first: it creates the verifier, and VerifyPurchase reports failure until that has
 * succeeded. VerifyPurchase parses the Unity IAP receipt through ResolveUnityReceiptObject and
 * pulls out the Google Play purchase token and signature. It bundles them with app and user ids
 * and a Base64 revenue event, and hands everything to the verifier. IsValidTag decides whether an
 * offer with given tags matches the current test variant.
 */
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Services.Verification;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using BrataRen.Framework.Context;

namespace BrataRen.MergeDragons
{
    public static class GGIAPStoreHelper
    {
        private static IVerifier iapVerifier = null;
        private static bool initialized = false;
        public static void Init()
        {
            iapVerifier = global::BrataRen.Framework.Services.Verification.VerifierFactory.create("android", new CoroutineContollerImpl());
            if (iapVerifier != null)
            {
                initialized = true;
            }
        }


        /// <summary>
        /// Offers with a null or empty tag list always pass. Otherwise an offer passes if any of
        /// its tags appears in the comma-separated iap_tags of the registered test variant. When
        /// there is no registered test or no iap_tags entry, only offers carrying the default tag
        /// pass.
        /// </summary>
        public static bool IsValidTag(List<string> providedTags)
        {
            if (providedTags == null || providedTags.Count < 1)
                return true;

            bool hasDefaultTag = providedTags.Contains("default");
            JObject variantData = GGServices.GetABTestService().GetRegisteredTest() != null ?
                GGServices.GetABTestService().GetRegisteredTest().VariantData : null;

            JToken iapValue;
            if (variantData == null || !variantData.TryGetValue("iap_tags", out iapValue))
                return hasDefaultTag;

            String iapValueStr = iapValue.ToString();
            // Split does not trim, so iap_tags of "a, b" yields " b", which does not match a tag
            // "b"; with "a,b" and tags ["b"] the method returns true.
            string[] allVariables = iapValueStr.Split(',');
            foreach (string iapVariable in allVariables)
            {
                //Check if user ab tag match with offer tag
                if (providedTags.Contains(iapVariable))
                    return true;
            }

            // No matches
            return false;
        }

        public static bool VerifyPurchase(PurchaseEventArgs i_args)
        {
            return VerifyPurchase(i_args, null, null);
        }

        /// <summary>
        /// Callbacks get an empty message on success and an error text on failure. The returned
        /// flag is whatever the verifier callback set before Verify returned; if the verifier
        /// answers later, the return is false and only the callbacks carry the result.
        /// </summary>
        public static bool VerifyPurchase(PurchaseEventArgs i_args, Action<string, PurchaseEventArgs> onSuccess, Action<string, PurchaseEventArgs> onFailed)
        {
            bool verified = false;
            // Without Init or a product, nothing is sent to the verifier and onFailed receives a
            // fixed message.
            if (initialized && i_args != null && i_args.purchasedProduct != null)
            {
               
                    UnityReceiptObject unityStorePayloadResolved = ResolveUnityReceiptObject(i_args.purchasedProduct.receipt);
                    if(unityStorePayloadResolved != null)
                    {
                        string purchaseToken = string.Empty;
                        string signature = string.Empty;
                        // Both fields fall back to empty strings when the Android receipt or its
                        // parsed Json is absent, and the request is still sent with them.
                        purchaseToken = (unityStorePayloadResolved.androidReceipt!= null && unityStorePayloadResolved.androidReceipt.jsonObject!= null) ? unityStorePayloadResolved.androidReceipt.jsonObject.purchaseToken : string.Empty;
                        signature = (unityStorePayloadResolved.androidReceipt != null) ? unityStorePayloadResolved.androidReceipt.Signature : string.Empty;

                        var verifierReceipt = iapVerifier.createReceiptFromDictionary(new Dictionary<string, string> {
                            {"appId", global::BrataRen.Framework.Context.Context.GetInstance().GetData("AnalyticsService", "ApplicationId").ToString() },
                            {"bundleId", Application.identifier },
                            {"appVersion", global::BrataRen.Framework.Core.App.GGApp.AppVersion },
                            {"userId", GGServices.GetUserService().GetUserID() },
                            {"productId", i_args.purchasedProduct.definition.storeSpecificId },
                            {"receipt", purchaseToken},                                        // Android only
                            {"signature", signature }                                       // Android only
                        });

                        string productId = i_args.purchasedProduct.definition.id;

                        // The pack definition looked up by the cross-store product id feeds the
                        // revenue event sent along with the verification.
                        PremiumCurrencyPackDefinition packDef = PremiumCurrencyPackDefinition.DefinitionMap[productId];
                        string serverEventRevenueObject = GGAnalyticsHelper.CreateServerRevenueEvent(packDef, i_args.purchasedProduct);
                        // The revenue event JSON travels as Base64 of its UTF-8 bytes, passed as
                        // the last argument to Verify.
                        string encodedEventData = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(serverEventRevenueObject));

                        iapVerifier.Verify(verifierReceipt, (bool isVerified, VerificationError error) =>
                         {
                             if (isVerified)
                             {
                                 if (onSuccess != null)
                                     onSuccess(string.Empty, i_args);

                                 verified = true;
                             }
                             else
                             {
                                 Debug.LogError("[IappVerifier]  " + error.type + " " + error.message);
                                 if (onFailed != null)
                                     onFailed(error.message, i_args);

                                 verified = false;

                             }
                         }, encodedEventData);
                    }
                    else
                    {
                        if (onFailed != null)
                            onFailed("[IappVerifier]  Verifier cannot resolve UnityReceiptObject from payload", i_args);

                        verified = false;
                    }
                
                }
             else
            {
                if (onFailed != null)
                    onFailed("[IappVerifier]  Verifier is not initialized or product passed is null", i_args);

                verified = false;
            }
            return verified;
        }

        /// <summary>
        /// Unity IAP nests the store data as JSON strings: the outer receipt holds Payload, the
        /// Payload holds Json and Signature, and Json holds the purchase token. Each layer is
        /// deserialized in turn and attached to its parent, so callers reach the token through one
        /// object. Returns null only when the outer receipt text deserializes to null.
        /// </summary>
        public static UnityReceiptObject ResolveUnityReceiptObject(String i_unityStoreReceiptData)
        {
            UnityReceiptObject unityStoreObj = JsonConvert.DeserializeObject<UnityReceiptObject>(i_unityStoreReceiptData);

            if (unityStoreObj != null)
            {
                unityStoreObj.androidReceipt = JsonConvert.DeserializeObject<UnityAndroidReceiptPayloadObject>(unityStoreObj.Payload);
                // The inner Json is parsed only when present, so jsonObject otherwise stays null,
                // which VerifyPurchase checks for.
                if (unityStoreObj.androidReceipt.Json != null)
                {
                    unityStoreObj.androidReceipt.jsonObject = JsonConvert.DeserializeObject<UnityAndroidReceiptJsonObject>(unityStoreObj.androidReceipt.Json);
                }

                return unityStoreObj;
            }
            return null;
        }



    }


    /// <summary>
    /// Only the purchaseToken field of the Google Play purchase JSON is read; the deserializer
    /// ignores the other fields.
    /// </summary>
    public class UnityAndroidReceiptJsonObject
    {
        public String purchaseToken { get; set; }

    }

    // Representation of 'receipt' object in https://docs.unity3d.com/Manual/UnityIAPProcessingPurchases.html
    public class UnityAndroidReceiptPayloadObject
    {
        public string Json { get; set; }
        public string Signature { get; set; }
        public UnityAndroidReceiptJsonObject jsonObject { get; set; }

    }

    // Representation of https://docs.unity3d.com/Manual/UnityIAPProcessingPurchases.html 
    public class UnityReceiptObject
    {
        public string Store { get; set; }
        public string TransactionID { get; set; }
        public string Payload { get; set; }
        /// <summary>
        /// Filled by ResolveUnityReceiptObject from Payload rather than read directly from the
        /// outer JSON.
        /// </summary>
        public UnityAndroidReceiptPayloadObject androidReceipt { get; set; }
    }
}
