/*
 * Builds a fixed catalogue of bundles, caches each bundle's stored status, and turns bundles on
 * when a tracked stat reaches a bundle's threshold. Awake must run before Start, because Start
 * clears and fills the two dictionaries that Awake creates and then subscribes to the
 * "hometotalstar" stat. When that stat changes, each matching rule-based bundle may drop onto the
 * map as a chest. Its stored status is reset to AVAILABLE and an expiry timer starts. When the
 * timer reports EXPIRED, the stored status becomes EXPIRED, an analytics event is sent and the
 * timer is stopped. Statuses live in the database under "bundlestatus/<id>", and bundleStatusMap
 * is only a snapshot of them that AddBundle or RefreshBundleData re-reads.
 */
using BrataRen.Framework.Services;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    /// <summary>
    /// AddBundle and StartBundleTimer use the dictionaries without a null check, so they need Awake
    /// to have run first. GetBundle and GetBundleStatus instead fall back to null and EXPIRED.
    /// </summary>
    public class BundleManager : IBundleManager
    {
        /// <summary>
        /// Bundles keyed by their ID exactly as stored. Timed bundle IDs are lowercased when built,
        /// so "TimedBundleChest_1" is kept under "timedbundlechest_1".
        /// </summary>
        private Dictionary<String, BundleData> bundleMap;
        /// <summary>
        /// Cached copy of each bundle's status read from the database. The timer and stat callbacks
        /// write only to the database, so this map lags until RefreshBundleData or AddBundle
        /// re-reads it.
        /// </summary>
        private Dictionary<String, BundleStatus> bundleStatusMap;

        public BundleManager()
        {

        }

        /// <summary>
        /// Creates empty maps only. The catalogue is filled later in Start, so lookups made between
        /// the two calls find nothing.
        /// </summary>
        public void Awake()
        {
            bundleMap = new Dictionary<string, BundleData>();
            bundleStatusMap = new Dictionary<string, BundleStatus>();
        }

        /// <summary>
        /// Order matters: the status map is built from the keys of bundleMap, so the catalogue has
        /// to exist first. Only Start subscribes to the stat; RefreshBundleData rebuilds both maps
        /// without subscribing again.
        /// </summary>
        public void Start()
        {
            constructBundleMap();
            constructBundleStatusMap();
            constructStatListenerData();
        }

        public void Destroy()
        {

        }

        /// <summary>
        /// Ignores null bundles and bundles with a null or empty ID. A bundle whose ID is already
        /// present replaces the old entry instead of throwing, and its status is re-read from the
        /// database, so adding "starter_pack_bundle" twice leaves one entry with its current stored
        /// status. The ID is used as given, not lowercased.
        /// </summary>
        public void AddBundle(BundleData i_bundle)
        {
            if (i_bundle != null && !String.IsNullOrEmpty(i_bundle.ID))
            {
                if (bundleMap.ContainsKey(i_bundle.ID))
                {
                    bundleMap.Remove(i_bundle.ID);
                }
                bundleMap.Add(i_bundle.ID, i_bundle);

                if (bundleStatusMap.ContainsKey(i_bundle.ID))
                {
                    bundleStatusMap.Remove(i_bundle.ID);
                }
                bundleStatusMap.Add(i_bundle.ID, resolveBundleStatus(i_bundle.ID));
            }
        }

        /// <summary>
        /// Lowercases the requested ID before lookup, so "TimedBundleChest_1" finds the entry built
        /// as "timedbundlechest_1". An unknown ID or an unbuilt map returns null.
        /// </summary>
        public BundleData GetBundle(String i_bundleId)
        {
            BundleData o_bundle = null;

            i_bundleId = i_bundleId.ToLower();

            if (!String.IsNullOrEmpty(i_bundleId) && bundleMap != null && bundleMap.ContainsKey(i_bundleId))
            {
                o_bundle = bundleMap[i_bundleId];
            }
            return o_bundle;
        }

        /// <summary>
        /// Reads the cached status, not the database. Unknown IDs and an unbuilt map report
        /// EXPIRED, so a bundle that was never added looks expired rather than available.
        /// </summary>
        public BundleStatus GetBundleStatus(String i_bundleId)
        {
            i_bundleId = i_bundleId.ToLower();

            BundleStatus status = BundleStatus.EXPIRED;
            if (!String.IsNullOrEmpty(i_bundleId) && bundleStatusMap != null && bundleStatusMap.ContainsKey(i_bundleId))
            {
                status = bundleStatusMap[i_bundleId];
            }
            return status;
        }

        /// <summary>
        /// Rebuilds the catalogue and then re-reads every status from the database. This is how
        /// EXPIRED or AVAILABLE values written by the timer and stat callbacks become visible to
        /// GetBundleStatus.
        /// </summary>
        public void RefreshBundleData()
        {
            constructBundleMap();
            constructBundleStatusMap();
        }

        /// <summary>
        /// Looks the ID up as given, without lowercasing, so callers must pass the stored key; an
        /// unknown ID does nothing. The timer is keyed by the bundle ID, starts at the current UTC
        /// time and lasts the bundle's ExpireSeconds. With i_listen, timerListener is registered
        /// under that same ID.
        /// </summary>
        public void StartBundleTimer(String i_bundleID, Boolean i_listen = true)
        {
            if (!String.IsNullOrEmpty(i_bundleID) && bundleMap.ContainsKey(i_bundleID))
            {
                BundleData bundle = bundleMap[i_bundleID];
                // ExpireSeconds passes through a TimeSpan of whole seconds, so the duration is its
                // integer part: 1200.0 gives 1200, and 600.7 would give 600.
                TimerData time = new TimerData(bundle.ID, DateTime.UtcNow, (new TimeSpan(0, 0, (int)bundle.Config.ExpireSeconds)).TotalSeconds);
                GGServices.GetTimerManager().AddTimer(time, true);
                if (i_listen)
                {
                    Debug.Log(">>>>>>>>>>>>> ADd listener > " + i_bundleID);
                    GGServices.GetTimerManager().AddListener(i_bundleID, timerListener);
                }

                Debug.Log(">>>>>>>>>>>>> StartBundleTimer > " + i_bundleID);
            }
        }

        /// <summary>
        /// Stops the timer by bundle ID only. It does not touch the stored status or the cached
        /// map.
        /// </summary>
        public void StopBundleTimer(String i_bundleID)
        {
            if (!String.IsNullOrEmpty(i_bundleID))
            {
                GGServices.GetTimerManager().StopTimer(i_bundleID);
                Debug.Log(">>>>>>>>>>>>> StopBundleTimer > " + i_bundleID);
            }
        }

        /// <summary>
        /// Clears and rebuilds the whole catalogue from fixed data through AddBundle, which also
        /// refreshes each bundle's status entry. Repeated item entries act as counts:
        /// CreateLootContentsFromBundle adds one loot object per entry, so two
        /// "Dragon_Crimson_Nest" entries give two nests.
        /// </summary>
        private void constructBundleMap()
        {
            bundleMap.Clear();

            // IAP bundle with premium pack "starter_pack", a 600-second expiry and
            // "starter_pack_expired_bundle" as its ExpiredBundleId. Its type is STARTER_BUNDLE and
            // its stat key is null, so statValueChangeListener never enables it.
            BundleData bundle = new BundleData("starter_pack_bundle", null, null, BundleType.STARTER_BUNDLE,
                new BundleConfig(BundlePurchaseType.IAP, 0, "starter_pack", null, 600, "starter_pack_expired_bundle"),
                new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED, null, null),
                null);
            bundle.AddBundleItem(new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("GoldStorage_5", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Pegasus_Nest", BundleItemType.IN_GAME_ITEM));
            // This GEM entry carries an amount of 250. CreateLootContentsFromBundle skips GEM
            // entries, so it adds no loot object.
            bundle.AddBundleItem(new BundleItem("Premium_2_Root", BundleItemType.GEM, 250));
            AddBundle(bundle);

            // Free bundle whose ID is the starter pack's ExpiredBundleId. It has -1 expiry seconds
            // and no pack or item ID.
            bundle = new BundleData("starter_pack_expired_bundle", null, null, BundleType.STARTER_BUNDLE,
                new BundleConfig(BundlePurchaseType.FREE, 0, null, null, -1, null),
                new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED, null, null),
                null);
            bundle.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Bones 1", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("NullSkull1", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("NullSkull2", BundleItemType.IN_GAME_ITEM));
            AddBundle(bundle);

            bundle = new BundleData("starter_pack_goldchest_bundle", null, null, BundleType.STARTER_BUNDLE,
                new BundleConfig(BundlePurchaseType.FREE, 0, null, null, -1, null),
                new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED, null, null),
                null);
            bundle.AddBundleItem(new BundleItem("Magic_Coin_4_Root", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Pegasus_0", BundleItemType.IN_GAME_ITEM));
            bundle.AddBundleItem(new BundleItem("Dragon_Grass_Chest", BundleItemType.IN_GAME_ITEM));
            // Gold_Vault_1 is added only if STARTER_PACK_ENABLED is set when the catalogue is
            // built. Changing the flag later takes effect only after RefreshBundleData.
            if (MergeDragonsAppConfig.STARTER_PACK_ENABLED)
            {
                bundle.AddBundleItem(new BundleItem("Gold_Vault_1", BundleItemType.IN_GAME_ITEM));
            }
            AddBundle(bundle);

            BundleItem[] items = new BundleItem[]
            {
                new BundleItem("Dreamflower_5", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Grass_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Butterfly_1_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("MonsterHouse_4", BundleItemType.IN_GAME_ITEM)
            };
            // Arguments are ID, expiry seconds, star threshold, items, purchase type and gem cost.
            // This chest falls from the sky when "hometotalstar" equals 10, costs 100 gems and
            // expires 1200 seconds after it is enabled.
            AddTimedBundle("TimedBundleChest_1", 1200, 10, items, BundlePurchaseType.GEM, 100);

            items = new BundleItem[]
            {
                new BundleItem("Green_Tree_4", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Green_Nest", BundleItemType.IN_GAME_ITEM),
                new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("ChestOfStones_1", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_2", 3600, 25, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[]
            {
                new BundleItem("PileOfRiches_2", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Crimson_Nest", BundleItemType.IN_GAME_ITEM),  
                new BundleItem("Dragon_Butterfly_1_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("GoldStorage_5", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_3", 900, 40, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Moon_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Rock_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("StoneStorage_5", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_4", 540, 62, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Skeleton_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Spotted_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Butterfly_2_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("CloudyMountain_1", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_5", 2700, 95, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Wood_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sharp_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Pegasus_1_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Kattryx", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_6", 7200, 130, items, BundlePurchaseType.GEM, 150);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Nature_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Tribal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_MidasDuck_2_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Idol_Gromblin", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_7", 660, 148, items, BundlePurchaseType.GEM, 300);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sun_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Cosmos_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_MidasDuck_2_Root", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Mystery_Egg_1_Nest", BundleItemType.IN_GAME_ITEM) 
            };
            AddTimedBundle("TimedBundleChest_8", 1500, 176, items, BundlePurchaseType.GEM, 250);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sentinal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Life_2_Root", BundleItemType.IN_GAME_ITEM),  
                new BundleItem("Fallen_Star_4", BundleItemType.IN_GAME_ITEM) 
            };
            // Same item array contents as the manually triggered bundle below, but enabled at 201
            // stars with a 12000-second expiry.
            AddTimedBundle("TimedBundleChest_9", 12000, 201, items, BundlePurchaseType.GEM, 400);

            items = new BundleItem[]
            {
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Ice_0", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Sentinal_Nest", BundleItemType.IN_GAME_ITEM), 
                new BundleItem("Dragon_Life_2_Root", BundleItemType.IN_GAME_ITEM),  
                new BundleItem("Fallen_Star_4", BundleItemType.IN_GAME_ITEM) 
            };
            // Has no stat key, so statValueChangeListener never matches it. It expires 120 seconds
            // after its timer starts and costs 150 gems.
            AddManuallyTriggeredBundle("remotetimedbundle_test", 120, items, BundlePurchaseType.GEM, 150);
        }

        /// <summary>
        /// Builds an ENABLE_BY_RULE bundle that stays static on the map, with an empty stat key and
        /// value 0, so the non-empty StatKey check in statValueChangeListener excludes it. The ID
        /// is lowercased for the key and PremiumPackID, while InGameItemID keeps the caller's
        /// casing.
        /// </summary>
        private void AddManuallyTriggeredBundle(string bundleId, int duration, BundleItem[] items, 
            BundlePurchaseType purchaseType, int gemCost = 0)
        {
            BundleData bundle = new BundleData(bundleId.ToLower(), String.Empty, null, BundleType.ENABLE_BY_RULE,
               new BundleConfig(purchaseType, gemCost, bundleId.ToLower(), bundleId, duration, null),
               new BundleEnableConfig(BundleEnableAction.STATIC_ON_MAP, BundleEnableRuleType.MANUALLY_TRIGGERED, String.Empty, 0),
               null);
            foreach (BundleItem item in items)
            {
                bundle.AddBundleItem(item);
            }
            AddBundle(bundle);
        }

        /// <summary>
        /// Like AddManuallyTriggeredBundle, but tied to the "hometotalstar" stat with starsToSpawn
        /// as the exact value to match and FALL_FROM_SKY as the action. InGameItemID keeps the
        /// caller's casing because statValueChangeListener uses it as the prefab name, for example
        /// "TimedBundleChest_1", while the lowercased form is the key.
        /// </summary>
        private void AddTimedBundle(string bundleId, int duration, int starsToSpawn, BundleItem[] items, 
            BundlePurchaseType purchaseType, int gemCost = 0)
        {
            BundleData bundle = new BundleData(bundleId.ToLower(), String.Empty, null, BundleType.ENABLE_BY_RULE,
                new BundleConfig(purchaseType, gemCost, bundleId.ToLower(), bundleId, duration, null),
                new BundleEnableConfig(BundleEnableAction.FALL_FROM_SKY, BundleEnableRuleType.CAMP_STARS, "hometotalstar", starsToSpawn),
                null);
            foreach (BundleItem item in items)
            {
                bundle.AddBundleItem(item);
            }
            AddBundle(bundle);
        }

        /// <summary>
        /// Reads a status for every catalogue key, so it must follow constructBundleMap. The Clear
        /// drops statuses of bundles that are no longer in the catalogue.
        /// </summary>
        private void constructBundleStatusMap()
        {
            bundleStatusMap.Clear();

            foreach (String key in bundleMap.Keys)
            {
                bundleStatusMap.Add(key, resolveBundleStatus(key));
            }
        }

        /// <summary>
        /// Reads the int stored under "bundlestatus/&lt;id&gt;", passing AVAILABLE as GetInt's
        /// fallback value, and casts the result back to BundleStatus.
        /// </summary>
        private BundleStatus resolveBundleStatus(String i_id)
        {
            return (BundleStatus)GGServices.GetDB().GetInt("bundlestatus/" + i_id, (int)BundleStatus.AVAILABLE);
        }

        /// <summary>
        /// Subscribes statValueChangeListener to "hometotalstar", the same key AddTimedBundle gives
        /// every timed bundle.
        /// </summary>
        private void constructStatListenerData()
        {
            GGServices.GetStatsManager().TrackStat("hometotalstar", statValueChangeListener);
        }

        /// <summary>
        /// Enables rule-based bundles whose stat key and value match the reported stat. Matching
        /// needs the int values to be exactly equal, so with thresholds 10 and 25 a report of 10
        /// enables TimedBundleChest_1 and a report of 11 enables nothing. The reported value is
        /// unboxed with an int cast, so the stat must arrive as a boxed int.
        /// </summary>
        private void statValueChangeListener(string i_statKey, object i_statValue)
        {
            // Nothing is enabled when timed chests are off and the premium state is 0.
            if (!MergeDragonsAppConfig.TIMED_BUNDLE_CHESTS_ENABLED && MergeDragonsAppConfig.PREMIUM_TIMED_BUNDLE_CHESTS_STATE == 0)
            {
                return;
            }

            // Picks the one purchase type that may be enabled: GEM bundles when timed chests are
            // on, otherwise IAP bundles.
            BundlePurchaseType type = (BundlePurchaseType)(MergeDragonsAppConfig.TIMED_BUNDLE_CHESTS_ENABLED 
                ? BundlePurchaseType.GEM 
                : BundlePurchaseType.IAP);

            if (bundleMap != null && bundleMap.Count > 0)
            {
                // Every matching bundle is enabled in the same pass.
                foreach (BundleData bundle in bundleMap.Values)
                {
                    if (bundle.Type == BundleType.ENABLE_BY_RULE && bundle.EnableConfig != null &&
                        !string.IsNullOrEmpty(bundle.EnableConfig.StatKey) &&
                        i_statKey.Equals(bundle.EnableConfig.StatKey) &&
                        (int)bundle.EnableConfig.StatValue == (int)i_statValue &&
                        type == bundle.Config.PurchaseType)
                    {
                        Debug.Log("---- ENABLE ----- " + bundle.ID + " [" + i_statKey + " =  " + (int)i_statValue + "]");

                        // For falling chests, the bundle's InGameItemID names the prefab dropped
                        // into a free cell with an earth-impact particle. The star impact sound
                        // plays at the new object's root.
                        if (bundle.EnableConfig.EnableAction == BundleEnableAction.FALL_FROM_SKY)
                        {
                            GameObject prefab = PrefabDB.GetPrefab(bundle.Config.InGameItemID);

                            DrawnObject drawnObj = DrawnObject.CreateInFreeCell(prefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"),
                                                                true, true, false, default(Vector3), -0.5f);

                            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, drawnObj.Root);
                        }

                        // The stored status is reset to AVAILABLE before the timer starts, so a
                        // bundle that had expired becomes available again. bundleStatusMap is not
                        // updated here.
                        GGServices.GetDB().SetInt("bundlestatus/" + bundle.ID, (int)BundleStatus.AVAILABLE, false);

                        // Starts the expiry timer with the listener attached, so timerListener
                        // writes the status back when the timer reports EXPIRED.
                        StartBundleTimer(bundle.ID, true);
                    }
                }
            }
        }
        /// <summary>
        /// Fills a chest's custom loot from a bundle. It records the bundle ID on the chest, then
        /// clears any loot already there so a second call does not stack items. It then adds one
        /// prefab per IN_GAME_ITEM or MONSTER entry. For TimedBundleChest_1 that gives seven
        /// objects, four of them Dragon_Grass_Nest; GEM entries and other types are skipped.
        /// </summary>
        public void CreateLootContentsFromBundle(BundleData i_bundleData, DrawnObject i_bundleChestDrawnObject)
        {
            i_bundleChestDrawnObject.AssignedBundleID = i_bundleData.ID;

            if (i_bundleChestDrawnObject.CustomLootBundle.HasLoot) { i_bundleChestDrawnObject.CustomLootBundle.Clear(); }

            if (i_bundleData != null &&
                i_bundleData.BundleItems != null && i_bundleData.BundleItems.Count > 0)
            {
                for (int i = 0; i < i_bundleData.BundleItems.Count; i++)
                {
                    if (i_bundleData.BundleItems[i].Type == BundleItemType.IN_GAME_ITEM ||
                        i_bundleData.BundleItems[i].Type == BundleItemType.MONSTER)
                    {
                        i_bundleChestDrawnObject.CustomLootBundle.AddLoot(
                             PrefabDB.GetPrefab(i_bundleData.BundleItems[i].BundleItemID));
                    }
                }
            }
        }
        /// <summary>
        /// Receives the timer ID, duration, remaining time and status from the timer manager. It
        /// acts only on EXPIRED: the bundle's stored status becomes EXPIRED, an analytics event is
        /// sent and the timer is stopped. The timer ID is the bundle ID, since StartBundleTimer
        /// keys both the timer and the listener by it.
        /// </summary>
        private void timerListener(String i_timerID, double i_duration, double i_remaining, EnumTimerStatus i_timerStatus)
        {
            Debug.Log("----->>>>>>>>>>>>>>>>>> timerID: " + i_timerID +
                " - duration: " + i_duration + " - remaining: " + i_remaining + " - timerStatus: " + i_timerStatus);

            if (i_timerStatus == EnumTimerStatus.EXPIRED)
            {
                GGServices.GetDB().SetInt("bundlestatus/" + i_timerID, (int)BundleStatus.EXPIRED, false);

                // The timer is read before StopBundleTimer runs, and its RemainingTime goes into
                // the analytics event.
                TimerData timer = GGServices.GetTimerManager().GetTimer(i_timerID);

                /***** Analytics *****/
                if (i_timerID.StartsWith("starter_pack"))
                {
                    // IDs starting with "starter_pack", such as "starter_pack_bundle", are
                    // reported under the starter_pack category with a fixed label. Every other
                    // timer is reported as timed_bundle with its own ID.
                    GGAnalyticsHelper.SendTimedBundleEvent("starter_pack", "expired", "starter_pack", timer.RemainingTime);
                }
                else
                {
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "expired", i_timerID, timer.RemainingTime);
                }

                StopBundleTimer(i_timerID);
            }
        }
    }
}
