/*
 * Holds a bundle's purchase settings: purchase type, gem cost, premium pack ID, in-game item ID,
 * expiry seconds and an expired-bundle ID. All values are fixed at construction. BundleManager
 * reads InGameItemID as a prefab name and ExpireSeconds as the timer length.
 */
using System;
using UnityEngine;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    public class BundleConfig
    {
        public BundleConfig(BundlePurchaseType i_purchaseType, int i_gemCost, String i_premiumPackID, String i_inGameItemID, double i_expireSeconds, String i_expiredBundleId)
        {
            PurchaseType = i_purchaseType;
            GemCost = i_gemCost;
            PremiumPackID = i_premiumPackID;
            InGameItemID = i_inGameItemID;
            ExpireSeconds = i_expireSeconds;
            ExpiredBundleId = i_expiredBundleId;
        }

        public BundlePurchaseType PurchaseType { get; private set; }
        public int GemCost { get; private set; }
        public String PremiumPackID { get; private set; }
        public String InGameItemID { get; private set; }
        public double ExpireSeconds { get; private set; }
        public String ExpiredBundleId { get; private set; }
    }
}
