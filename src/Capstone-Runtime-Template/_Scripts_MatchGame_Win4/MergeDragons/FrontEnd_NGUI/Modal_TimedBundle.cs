/*
 * Modal offering a bundle of items for a limited time. Show counts duplicate items, fills one name
 * label and one drawn icon per distinct item, and sets the buy button to either a gem cost or a
 * store price. Update refreshes the countdown from the bundle's timer each frame. OnPurchase
 * either charges gems and credits the bundle locally, unlocking matching treasure chests, or hides
 * the modal and passes the store purchase to Billing. Show must succeed first, because bundleId
 * and bundleConfig are set there.
 */
using System;
using System.Collections.Generic;
using BrataRen.MergeDragons;
using UnityEngine;


namespace BrataRen.MergeDragons.Components
{
    public class Modal_TimedBundle : MonoBehaviour
    {
        public System.Collections.Generic.List<Component_NGUI_DrawnObjectIcon> drawnObjectIcons;
        public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
        public System.Collections.Generic.List<UILabel> names;
        public System.Collections.Generic.List<UILabel> extraDescription;
        public UILabel timerLabel;
        public UILabel timer;
        public Component_NGUI_UITransition transitioner;
        public UILabel buttonLabel;

        /// <summary>
        /// Maps each distinct bundle item ID to the number of times it appears; it is rebuilt on
        /// every Show.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, int> itemsAndQuantity;
        private string bundleId;
        private BundleConfig bundleConfig;


        public void Awake()
        {
            // The time-left format is filled with an empty value, so this label holds only the
            // fixed text and the countdown goes in the timer label.
            timerLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Daily_Quest__Giver_UI_TimeLeft, string.Empty);
        }
        public void Hide()
        {
            transitioner.Hide();
        }

        /// <summary>
        /// Displays the items and price of the given bundle.
        /// </summary>
        public void Show(BundleData bundleData)
        {
            // A missing or empty bundle returns before any state is set, so the modal stays closed
            // and the previous bundle's data remains.
            if (bundleData == null || bundleData.BundleItems == null || bundleData.BundleItems.Count <= 0)
            {
                return;
            }
            bundleId = bundleData.ID;
            bundleConfig = bundleData.Config;

            itemsAndQuantity = new System.Collections.Generic.Dictionary<string, int>();
            // Counts repeats, e.g. items A, B, A give A with 2 and B with 1.
            for (int i = 0; i < bundleData.BundleItems.Count; i++)
            {
                var bundleItemId = bundleData.BundleItems[i].BundleItemID;
                if (!itemsAndQuantity.ContainsKey(bundleItemId))
                {
                    itemsAndQuantity.Add(bundleItemId, 1);
                }
                else
                {
                    itemsAndQuantity[bundleItemId]++;
                }
            }

            int c = 0;

            // Slot c follows the dictionary's key order, so names and drawnObjectIcons must have
            // at least one slot per distinct item.
            foreach (string itemId in itemsAndQuantity.Keys)
            {
                //set the name of the item
                names[c].text = MatchObjectDefinition.Definitions[itemId].Name;
                // A count above one adds a suffix, e.g. two copies give the item name followed by
                // x2.
                if (itemsAndQuantity[itemId] > 1)
                {
                    names[c].text += " x" + itemsAndQuantity[itemId];
                }

                //set the model of the item.
                DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(MatchObjectDefinition.Definitions[itemId].PrefabName), drawnObjectIcons[c], false, true, RenderQueueModifierID.FRONT);

                c++;
            }

            if (bundleConfig.PurchaseType == BundlePurchaseType.GEM)
            {
                m_drawnCurrencyIcon.gameObject.SetActive(true);

                // The gem price comes from GetPremiumCostForTimedBundle, so it includes the growth
                // for the chest state.
                buttonLabel.text = "" + GetPremiumCostForTimedBundle();

                // Gem Icon
                DrawnObject.CreateIcon_ForNGUI(Currencies.CurrencyIconPrefabs[CurrencyID.Premium], m_drawnCurrencyIcon);
            }
            else
            {
                m_drawnCurrencyIcon.gameObject.SetActive(false);

                buttonLabel.text = GetCurrencyDefinition().LocalizedCost;
            }

            //turn on modal
            transitioner.Show();
        }

        public void OnPurchase()
        {
            if (bundleConfig.PurchaseType == BundlePurchaseType.GEM)
            {
                // Gem purchases are handled locally; PurchaseAndCreditTimedBundle hides the modal
                // itself on every path.
                PurchaseAndCreditTimedBundle(GetPremiumCostForTimedBundle());
                return;
            }
            else
            {
                // Store purchases hide the modal first and leave crediting to Billing.
                Hide();
                Billing.Instance.TryMakePurchase(GetCurrencyDefinition());
            }
        }

        private void PurchaseAndCreditTimedBundle(int cost)
        {
            PremiumCurrencyPackDefinition currencyPackDef = PremiumCurrencyPackDefinition.DefinitionMap[bundleId];
            // The timer is looked up by the pack's lowercased unity ID, and its remaining time is
            // sent with the success and fail analytics events.
            TimerData timer = GGServices.GetTimerManager().GetTimer(currencyPackDef.UnityID.ToLower());
            if (!Currencies.CanAfford(CurrencyID.Premium, cost))
            {
                GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_fail", currencyPackDef.UnityID, timer.RemainingTime);
                Currencies.ShowNotEnoughPremiumCurrency(false);
                Hide();
            }
            else
            {
                // Gems are charged and the bundle credited only when the pack is a timed bundle;
                // otherwise the modal just hides.
                if (currencyPackDef.IsTimedBundle)
                {
                    Currencies.Charge(CurrencyID.Premium, cost);
                    // The spend event is logged against the current level's ID, or World_Map when
                    // no level is loaded.
                    var tLevel = Game.Instance.CurrentLevel != null ? Game.Instance.CurrentLevel.Data.LevelID : "World_Map";
                    GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.BUY_BUNDLE, tLevel, null, -1, cost);
                    ShopSaveManager.PurchasedTimedBundleChest(currencyPackDef.SaveID);
                    // Stores the value 2 under the pack's lowercased unity ID, the same key used
                    // for its timer.
                    GGServices.GetDB().SetInt(currencyPackDef.UnityID.ToLower(), 2, false);
                    GGAnalyticsHelper.SendTimedBundleEvent("timed_bundle", "purchase_success", currencyPackDef.UnityID, timer.RemainingTime);
                    GGServices.GetBundleManager().StopBundleTimer(currencyPackDef.SaveID);
                    if (DrawnObject.CategoryObjects.ContainsKey(CategoryID.TreasureChests))
                    {
                        foreach (DrawnObject treasureChest in DrawnObject.CategoryObjects[CategoryID.TreasureChests])
                        {
                            // A chest matches when its lowercased prefab name equals the pack's
                            // save ID; each match has its lock removed and its progress bar
                            // detached.
                            if (treasureChest.Definition.PrefabName.ToLower().Equals(currencyPackDef.SaveID))
                            {
                                treasureChest.TryRemoveLock(true);                                
                                treasureChest.DetachProgressBar();
                            }
                        }
                    }
                }
                Hide();
            }
        }

        private PremiumCurrencyPackDefinition GetCurrencyDefinition()
        {
            if (bundleId.Equals("starter_pack_bundle"))
            {
                return PremiumCurrencyPackDefinition.GetStarterPackDefinition();
            }
            return PremiumCurrencyPackDefinition.GetTimedBundleChestDefinition(bundleId.ToLower());
        }

        private void Update()
        {
            // The timer is looked up by the raw bundleId each frame; when no timer is found, the
            // label keeps its last text.
            TimerData timer = GGServices.GetTimerManager().GetTimer(bundleId);
            if (timer != null)
            {
                this.timer.text = FormatTimeSpanWithUnits(TimeSpan.FromSeconds(timer.RemainingTime));
            }
        }

        private string FormatTimeSpanWithUnits(TimeSpan timeSpan)
        {
            // A negative span shows 0 seconds. One hour or more shows hours with days folded in,
            // e.g. 1 day 2 h 5 min 9 s shows 26 h 5 min 9 s. A span under an hour but above zero
            // shows minutes and seconds, and exactly zero shows seconds only.
            if (timeSpan.Ticks < 0)
            {
                return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, 0);
            }
            else if (timeSpan.TotalHours >= 1)
            {
                return string.Format("{0} {1} {2}",
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, (timeSpan.Hours + (timeSpan.Days * 24))),
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes),
                    string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            else if (timeSpan.TotalMinutes > 0)
            {
                return string.Format("{0} {1}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            else
            {
                return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
            }
        }

        private int GetPremiumCostForTimedBundle()
        {
          const int timedChestGrowthRate = 100;
          int timedChestState = MergeDragonsAppConfig.PREMIUM_TIMED_BUNDLE_CHESTS_STATE;

          // The cost rises by 100 gems per chest state above 1, e.g. a base of 500 at state 3
          // gives 500 + 100 × 2 = 700, and state 1 leaves the base cost.
          int finalCost = bundleConfig.GemCost + timedChestGrowthRate * (timedChestState - 1);

          return finalCost;
        }
    }
}
