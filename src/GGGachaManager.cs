/*
 * Runs an event gacha, a paid or periodically free roll that drops a chest onto the board filled
 * with random loot. Tiers come from a live-event definition; when none has been set, a randomized
 * placeholder definition is built. Free eligibility compares server-adjusted UTC time with the
 * last free roll stored in the current event's save data. TryPurchaseGacha checks affordability,
 * and for paid rolls it first asks for confirmation. The confirmed action then charges premium
 * currency or restarts the free timer. It splits a random currency amount into prefabs, rolls
 * weighted tier items, packs everything into a loot bundle on a new chest, and reports the spend
 * to analytics.
 */
using BrataRen.Framework.Services.GameBackend.LiveEvent;
using I2.Loc;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class GGGachaManager
    {
        public enum GachaLevel
        {
            Small,
            Medium,
            Large
        }

        private static LiveEventGachaRO gachaDefinition;
        /// <summary>
        /// Must be set before free checks are meaningful; a default of zero makes the free roll
        /// available as soon as any time has passed since the last one.
        /// </summary>
        private static TimeSpan gachaUnlockPeriod;

        private static DateTime GetTimeOfLastFreeGacha()
        {
            // The stored value is a Windows file time in UTC, matching the ToFileTimeUtc write in
            // ResetGachaTimer.
            return DateTime.FromFileTimeUtc(Singleton<GGEventManager>.Instance.GetEventSaveDataForCurrentEvent().m_timeOfLastFreeGacha);
        }

        public static void SetGachaUnlockPeriod(TimeSpan gachaUnlockPeriod)
        {
            GGGachaManager.gachaUnlockPeriod = gachaUnlockPeriod;
        }

        public static void ResetGachaTimer()
        {
            Singleton<GGEventManager>.Instance.GetEventSaveDataForCurrentEvent().m_timeOfLastFreeGacha =
                DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta).ToFileTimeUtc();

            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public static bool IsGachaFree()
        {
            TimeSpan timeSinceLastGacha = DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta) - GetTimeOfLastFreeGacha();

            if (Singleton<GGEventManager>.Instance.GetCurrentEvent() == null)
                return false;

            // A last free roll stamped after the current event's end disables the free roll.
            if (GetTimeOfLastFreeGacha() > Singleton<GGEventManager>.Instance.GetCurrentEvent().GetEventEndTime())
                return false;

            return timeSinceLastGacha > gachaUnlockPeriod;
        }

        public static string GetGachaCountdownText()
        {
            TimeSpan timeUntilGacha = (gachaUnlockPeriod - (DateTime.UtcNow.AddSeconds(GGServices.GetTimerManager().RemoteLocalTimeDelta) - GetTimeOfLastFreeGacha()));

            // A negative remaining time means the unlock period has passed, so the free label is
            // shown instead of a countdown.
            if(timeUntilGacha.Ticks < 0)
            {
                return ScriptLocalization.Script.Event_Gacha_Free_Label;
            }
            
            return string.Format(ScriptLocalization.Script.Event_Gacha_Free_In, GGEventDefinition.FormatTimeSpan(timeUntilGacha));
        }

        public static void SetGachaDefinition(LiveEventGachaRO gachaDefinition)
        {
            GGGachaManager.gachaDefinition = gachaDefinition;
        }

        public static LiveEventGachaRO GetGachaDefinition()
        {
            return gachaDefinition;
        }

        public static LiveEventGachaRO GenerateDummyGachaDefinition()
        {
            LiveEventGachaRO definition = new LiveEventGachaRO();
            definition.GachaTierMap = new Dictionary<string, LiveEventGachaTierRO>();

            string[] items = new string[]
            {
                "Dreamflower_2",
                "Magic_Coin_1_Root",
                "Dragon_Tribal_0",
                "Life_Orb_3_Root",
                "RainbowFlower_Seeds"
            };

            LiveEventGachaTierRO tier = new LiveEventGachaTierRO();
            tier.PrefabName = "Event_Space_Chest_1";
            tier.Cost = 5;
            tier.MinResource = 5;
            tier.MaxResource = 15;
            tier.MinRewards = 2;
            tier.MaxRewards = 3;
            tier.Items = GenerateDummyItems(items, 5);
            definition.GachaTierMap["small"] = tier;
            definition.GachaTierMap["medium"] = tier;
            // All three keys share one tier object, so the placeholder behaves the same at every
            // level.
            definition.GachaTierMap["large"] = tier;

            return definition;
        }

        private static LiveEventGachaEntryRO[] GenerateDummyItems(string[] items, int size)
        {
            LiveEventGachaEntryRO[] dummyItems = new LiveEventGachaEntryRO[size];
            for(int i = 0; i < size; ++i)
            {
                LiveEventGachaEntryRO entry = new LiveEventGachaEntryRO();
                // Unity's integer Random.Range excludes its upper bound, so quantities are 1–3 and
                // weights 5–19.
                entry.Quantity = UnityEngine.Random.Range(1, 4);
                entry.Weight = UnityEngine.Random.Range(5, 20);
                entry.RewardId = items[UnityEngine.Random.Range(0, items.Length)];

                dummyItems[i] = entry;
            }

            return dummyItems;
        }

        public static void TryPurchaseGacha(GachaLevel gachaLevel, Action<bool> onComplete)
        {
            if (gachaDefinition == null)
                gachaDefinition = GenerateDummyGachaDefinition();

            LiveEventGachaTierRO gachaTier = null;
            // The free roll applies only to the Small tier; Medium and Large always cost premium
            // currency.
            bool isFree = (IsGachaFree() && gachaLevel == GachaLevel.Small);

            switch (gachaLevel)
            {
                case GachaLevel.Small:  gachaTier = gachaDefinition.GachaTierMap["small"]; break;
                case GachaLevel.Medium: gachaTier = gachaDefinition.GachaTierMap["medium"]; break;
                case GachaLevel.Large:  gachaTier = gachaDefinition.GachaTierMap["large"]; break;
            }

            if (!isFree && !Currencies.CanAfford(CurrencyID.Premium, gachaTier.Cost))
            {
                Currencies.ShowNotEnoughPremiumCurrency();
                onComplete(false);
                return;
            }

            Action confirmAction = () =>
            {
                // Checked again because the confirmation modal may be accepted later, after the
                // timer or balance has changed.
                isFree = (IsGachaFree() && gachaLevel == GachaLevel.Small);

                if (!isFree && !Currencies.CanAfford(CurrencyID.Premium, gachaTier.Cost))
                {
                    Currencies.ShowNotEnoughPremiumCurrency();
                    onComplete(false);
                    return;
                }

                if (!isFree)
                {
                    Currencies.Charge(CurrencyID.Premium, gachaTier.Cost);
                }  
                else
                {
                    ResetGachaTimer();
                }
               
                // The +1 makes MaxResource reachable, because the integer Range excludes its upper
                // bound.
                int currencyAmount = UnityEngine.Random.Range(gachaTier.MinResource, gachaTier.MaxResource + 1);

                var currentEvent = Singleton<GGEventManager>.Instance.GetCurrentEvent();
                var currencyPrefabs = GetCurrencyRewards(currentEvent.currencyToPrefabNameDict, currencyAmount);

                // Each roll adds its entry's quantity, so the bundle holds that many copies of the
                // rolled prefab.
                int count = UnityEngine.Random.Range(gachaTier.MinRewards, gachaTier.MaxRewards + 1);
                for (int i = 0; i < count; ++i)
                {
                    GetRewardsFromGachaEntries(gachaTier.Items, out var rewardId, out var quantity);

                    for(int j = 0; j < quantity; ++j)
                    {
                        currencyPrefabs.Add(rewardId);
                    }
                }

                LootBundle bundle = new LootBundle();
                foreach (string prefabName in currencyPrefabs)
                {
                    bundle.AddLoot(PrefabDB.GetPrefab(prefabName));
                }

                var drawnObject = DrawnObject.CreateInFreeCell(PrefabDB.GetPrefab(gachaTier.PrefabName), PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"), true, true, true);
                drawnObject.CustomLootBundle = bundle;
                FloatingText.CreateInfoText("+" + drawnObject.Definition.Name + "!", InfoTextColorID.Green, drawnObject, TextAppearLocationID.Right);

                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GachaHit);
                CameraManager.Instance.SetFollowTarget(drawnObject, true);

                // Free rolls are reported with a spend of 0.
                GGAnalyticsHelper.SendEconSpendEvent(CurrencyID.Premium, EnumEconSpendType.BUY_GACHA, Game.Instance.CurrentLevel.Data.LevelID, drawnObject.Definition, drawnObject.GetInstanceID(), isFree ? 0 : gachaTier.Cost);

                onComplete(true);
            };

            // Free Small rolls skip the confirmation modal and run at once.
            if (IsGachaFree() && gachaLevel == GachaLevel.Small)
            {
                confirmAction();
            }
            else
            {
                string header = ScriptLocalization.Script.Dialog_ConfirmPurchase_Header;
                string body = ScriptLocalization.Script.Dialog_ConfirmPurchase_Body;

                var objectDef = MatchObjectDefinition.Definitions[gachaTier.PrefabName];
                body = body.Replace("{NAME}", objectDef.Name);

                GuiManager.ShowModal_PurchaseConfirmation(header, body, CurrencyID.Premium, gachaTier.Cost, true, confirmAction, null, gachaTier.PrefabName, true);
            }
        }

        private static void GetRewardsFromGachaEntries(
            LiveEventGachaEntryRO[] gachaEntries,
            out string rewardId,
            out int quantity)
        {
            int totalWeight = 0;
            foreach (var entry in gachaEntries)
                totalWeight += entry.Weight;

            // The spin is a whole number from 0 to totalWeight. With weights 5 and 10 (total 15),
            // a spin of 5 picks the first entry, because the running total 5 is ≥ 5. A spin of 6
            // picks the second.
            float spinResult = UnityEngine.Mathf.FloorToInt(UnityEngine.Random.value * totalWeight);

            totalWeight = 0;
            foreach (var entry in gachaEntries)
            {
                totalWeight += entry.Weight;

                if (totalWeight >= spinResult)
                {
                    rewardId = entry.RewardId;
                    quantity = entry.Quantity;
                    return;
                }
            }

            // Reached only when no entry's running total reaches the spin, such as an empty array;
            // the zero quantity makes the caller add nothing.
            rewardId = string.Empty;
            quantity = 0;
        }

        private static List<string> GetCurrencyRewards(Dictionary<int, string> currencyToPrefabDict, int targetCurrency)
        {
            // The keys are walked in reverse insertion order, so the split is greedy from the
            // largest value only if the keys were inserted in ascending order. With keys 1, 5 and
            // 10 and a target of 23, the result is two of the 10 prefab, none of the 5, and three
            // of the 1.
            var orderedReverse = currencyToPrefabDict.Keys.Reverse().ToArray();

            List<string> rewards = new List<string>();
            foreach (var currencyValue in orderedReverse)
            {
                int add = targetCurrency / currencyValue;

                for (int i = 0; i < add; ++i)
                {
                    rewards.Add(currencyToPrefabDict[currencyValue]);
                }

                // The remainder carries over to the next smaller value, so any part that no key
                // divides is dropped.
                targetCurrency %= currencyValue;
            }

            return rewards;
        }
    }
}
