/*
 * Describes one bundle: ID, localisation keys, type, purchase config, enable rule and item list.
 * Everything except the item list is set only by the constructor. AddBundleItem appends items and
 * creates the list on first use, so a bundle built with a null list, as BundleManager does, starts
 * empty and grows.
 */
using System;
using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
    public class BundleData
    {
        public BundleData(String i_id, String i_nameLocKey, String i_descriptionLocKey, BundleType i_type, 
            BundleConfig i_config, BundleEnableConfig i_enableConfig, List<BundleItem> i_bundleItems)
        {
            ID = i_id;
            NameLocKey = i_nameLocKey;
            DescriptionLocKey = i_descriptionLocKey;
            Type = i_type;
            Config = i_config;
            EnableConfig = i_enableConfig;

            BundleItems = i_bundleItems;
        }

        #region Vars
        public String ID { get; private set; }
        public String NameLocKey { get; private set; }
        public String DescriptionLocKey { get; private set; }
        public BundleType Type { get; private set; }
        public BundleConfig Config { get; private set; }
        public BundleEnableConfig EnableConfig { get; private set; }

        public List<BundleItem> BundleItems { get;  private set; }
        #endregion

        /// <summary>
        /// Entries are not de-duplicated: the same item added twice stays twice and becomes two
        /// loot objects.
        /// </summary>
        public void AddBundleItem(BundleItem i_bundleItem)
        {
            if (BundleItems == null) { BundleItems = new List<BundleItem>(); }
            BundleItems.Add(i_bundleItem);
        }
    }
}
