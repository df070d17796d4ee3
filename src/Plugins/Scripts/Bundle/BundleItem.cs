/*
 * Describes one bundle entry by item ID, type and amount. Amount defaults to 0 and is set here
 * only for the 250-gem entry.
 */
using System;

namespace BrataRen.MergeDragons
{
    public class BundleItem
    {
        public BundleItem() { }

        public BundleItem(String i_bundleItemID, BundleItemType i_type, int i_amount = 0)
        {
            BundleItemID = i_bundleItemID;
            Type = i_type;
            Amount = i_amount;
        }

        public String BundleItemID { get; private set; }
        public BundleItemType Type { get; private set; }
        public int Amount { get; private set; }
    }
}
