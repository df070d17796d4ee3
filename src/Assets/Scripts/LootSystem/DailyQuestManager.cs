/*
 * Runs a daily quest: it loads quest definitions from spreadsheet rows, decides when the feature
 * switches on and when the quest rolls over, and picks each quest by a weighted random draw.
 * OnEnterCamp is the entry point. It counts camp visits, enables the feature once enough visits
 * have passed (spawning the ship and choosing a first quest), or replaces the quest after the
 * daily rollover hour. All progress lives in the DailyQuest held by quest.
 * CollectAvailableItemsFromCamp flies matching camp objects to the ship and raises the collected
 * count, and CompleteQuest spawns reward rucksacks and clears the active quest. Most getters read
 * activeQuestInfo directly, so they need HasQuest to be true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class DailyQuestManager
    {
        /// <summary>
        /// Starts fresh state from the app-config enable flag and loads every row as a quest
        /// definition; each questId must be unique, because Dictionary.Add throws on a repeated
        /// key.
        /// </summary>
        public DailyQuestManager(ExcelTextDatabase excelData)
        {
            quest = new DailyQuest(MergeDragonsAppConfig.DAILY_QUEST_ENABLED);
            foreach (ExcelRow row in excelData.Rows)
            {
                DailyQuestData d = new DailyQuestData(row);
                allData.Add(d);
                dataById.Add(d.questId, d);
            }
        }

        /// <summary>
        /// Loads the same definitions as the other constructor, but restores the quest state from
        /// saved data instead of starting fresh.
        /// </summary>
        public DailyQuestManager(ExcelTextDatabase excelData, SaveData_DailyQuest saveData)
        {
            quest = new DailyQuest(saveData);
            foreach (ExcelRow row in excelData.Rows)
            {
                DailyQuestData d = new DailyQuestData(row);
                allData.Add(d);
                dataById.Add(d.questId, d);
            }
        }

        /// <summary>
        /// The counter goes up before CanEnable runs, so this visit already counts: with a
        /// requirement of 2, the second camp entry can enable the feature.
        /// </summary>
        public void OnEnterCamp()
        {
            quest.numOfTimesPlayerEnteredCamp++;

            if (!IsEnabled())
            {
                if (!CanEnable())
                {
                    return;
                }

                Enable();
                SpawnShip();
                ChooseNewQuest();
                Component_NGUI_TimedShopMenu.GenerateItemsForSmartTimedShop();

                GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "visible");
            }
            else if (ShouldRefresh())
            {
                // After the daily rollover, the old quest is replaced and the shop items are
                // regenerated; otherwise the shop is rebuilt from its saved items.
                ChooseNewQuest();
                Component_NGUI_TimedShopMenu.GenerateItemsForSmartTimedShop();
            }
            else
            {
                Component_NGUI_TimedShopMenu.LoadItemsForSmartTimedShopFromSave();
            }
        }

        /// <summary>
        /// Places the ship at the fixed spawn point and plays its arrival animation; the prefab
        /// needs a Component_DailyQuest_Ship component.
        /// </summary>
        private void SpawnShip()
        {
            DrawnObject ship = DrawnObject.Create("Kala_Ship");
            ship.SetRootPosition(k_KalaSpawnPoint);

            ship.Root.GetComponent<Component_DailyQuest_Ship>().SpawnAnimation();
        }

        public bool IsEnabled()
        {
            return quest.isEnabled;
        }

        /// <summary>
        /// Needs both enough camp entries (at least 2) and the hasFeature flag.
        /// </summary>
        public bool CanEnable()
        {
            return quest.numOfTimesPlayerEnteredCamp >= DAILY_QUEST_CAMP_ENTRY_REQUIREMENT && quest.hasFeature;
        }

        public void Enable()
        {
            quest.isEnabled = true;
        }

        /// <summary>
        /// A last refresh time of 1970-01-01 counts as never refreshed and forces a refresh;
        /// otherwise it returns true only once local time has passed the next refresh time.
        /// </summary>
        public bool ShouldRefresh()
        {
            if (quest.lastRefreshTime == new DateTime(1970, 1, 1))
            {
                return true;
            }

            DateTime now = DateTime.Now;
            DateTime lastRefreshTime = quest.lastRefreshTime;

            bool time = now > GetNextRefreshTime();
            if (!time)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns TimeSpan.MinValue when now is not later than the last refresh (for example, if
        /// the clock was set back); otherwise it returns the time until the next 07:00 rollover.
        /// </summary>
        public TimeSpan GetTimeRemaining()
        {
            DateTime now = DateTime.Now;
            DateTime lastRefreshTime = quest.lastRefreshTime;

            bool time = now > lastRefreshTime;
            if (!time)
            {
                return TimeSpan.MinValue;
            }

            return GetNextRefreshTime() - now;
        }

        /// <summary>
        /// The rollover is always 07:00 local on the day after the last refresh, whatever hour that
        /// refresh happened: a refresh at 23:30 on the 4th rolls over 7.5 hours later, and one at
        /// 06:00 on the 4th rolls over 25 hours later.
        /// </summary>
        private DateTime GetNextRefreshTime()
        {
            DateTime tomorrow = quest.lastRefreshTime.AddDays(1);
            return new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, DAILY_QUEST_REFRESH_TIME, 0, 0, DateTimeKind.Local);
        }

        /// <summary>
        /// Stays true from ChooseNewQuest, which clears the flag, until OnQuestPopupOpen sets it.
        /// </summary>
        public bool ShouldShowNotLookedIndicator()
        {
            return !quest.playerHasLookedAtQuest;
        }

        public bool ShouldShowProgressIndicator()
        {
            return quest.playerHasLookedAtQuest;
        }

        /// <summary>
        /// Shown only while the quest is unfinished and at least one live requested item is in the
        /// camp.
        /// </summary>
        public bool ShouldShowCollectItemsButton()
        {
            return HasQuest() && !IsCompleted() && GetCountOfRequestedItemAvailableInCamp() > 0;
        }

        public bool ShouldShowCompleteQuestButton()
        {
            return HasQuest() && IsCompleted();
        }

        public void OnQuestPopupOpen()
        {
            quest.playerHasLookedAtQuest = true;
            GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "click");
        }

        public void OnTap()
        {
            if (Singleton<InLevel_UIEventHandler>.Exists)
            {
                Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Show();
            }
        }

        public bool HasQuest()
        {
            return quest.activeQuestInfo != null;
        }

        /// <summary>
        /// A quest that is still active here was never completed, so it is reported as "time_out"
        /// and remembered, which keeps it from being offered again straight away.
        /// </summary>
        public DailyQuestActiveInfo ChooseNewQuest()
        {
            if (HasQuest())
            {
                GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "time_out");
                quest.previousQuestId = quest.activeQuestInfo.questId;
            }

            // Candidates are the definitions whose level range contains the number of levels won.
            List<DailyQuestData> pool = new List<DailyQuestData>(allData).Where(d => d.levelRange.Contains(LevelDataManager.GetNumLevelsWon())).ToList();
            // The previous quest is removed only when other candidates are left, so a lone
            // candidate can repeat; previousQuestId has to exist in dataById or the indexer
            // throws.
            if (!string.IsNullOrEmpty(quest.previousQuestId) && pool.Count > 1)
            {
                pool.Remove(dataById[quest.previousQuestId]);
            }

            // If no definition matches the player's level, the first loaded row is used.
            if (pool.Count == 0) //fall back event
            {
                pool.Add(allData[0]);
            }

            // Random.Range with ints excludes the upper bound, so each of the 10 intro keys is
            // equally likely.
            quest.activeQuestInfo = new DailyQuestActiveInfo(GetRandomQuest(pool), QUEST_TEXT_KEYS[UnityEngine.Random.Range(0, QUEST_TEXT_KEYS.Length)]);
            // Setting the refresh time here restarts the rollover clock, and clearing the
            // looked-at flag brings back the unseen indicator.
            quest.lastRefreshTime = DateTime.Now;
            quest.playerHasLookedAtQuest = false;
            return quest.activeQuestInfo;
        }

        /// <summary>
        /// Weighted draw over the pool. With weights 5, 3 and 2 the sum is 10 and r falls in 0–9;
        /// if r is 6, it fails the first entry (6 ≥ 5) and drops to 1, which is below 3, so the
        /// second entry is chosen. When every weight is zero, nothing matches and null is returned.
        /// </summary>
        private DailyQuestData GetRandomQuest(List<DailyQuestData> pool)
        {
            int weightSum = pool.Sum(q => q.weight);

            int r = UnityEngine.Random.Range(0, weightSum);

            foreach (DailyQuestData quest in pool)
            {
                if (r < quest.weight)
                {
                    return quest;
                }
                else
                {
                    r -= quest.weight;
                }
            }

            return null;
        }

        public int GetRemainingItemCount()
        {
            return quest.activeQuestInfo.requestedItemCount - quest.activeQuestInfo.collectedItemCount;
        }

        public int GetRequestItemCount()
        {
            return quest.activeQuestInfo.requestedItemCount;
        }

        public int GetCollectedItemCount()
        {
            return quest.activeQuestInfo.collectedItemCount;
        }

        /// <summary>
        /// Counts as complete once the collected count reaches or passes the requested count.
        /// </summary>
        public bool IsCompleted()
        {
            return quest.activeQuestInfo.collectedItemCount >= quest.activeQuestInfo.requestedItemCount;
        }

        /// <summary>
        /// Prefixes the stored text key with "Script/".
        /// </summary>
        public string GetQuestText()
        {
            return "Script/" + quest.activeQuestInfo.questTextKey;
        }

        public string GetRequestedItemName()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).Name;
        }

        public MatchObjectDefinition GetRequestedItemDefinition()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId);
        }

        public MatchObjectDefinition GetRewardItemDefinition()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId);
        }

        public int GetRequestedItemLevel()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).VisibleLevel;
        }

        public string GetRewardItemName()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).Name;
        }

        public int GetRewardItemLevel()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).VisibleLevel;
        }

        public int GetRewardItemCount()
        {
            return quest.activeQuestInfo.rewardItemCount;
        }

        /// <summary>
        /// Rounded for display only; ThrowDiceForBonus compares against the unrounded value.
        /// </summary>
        public int GetBonusChance()
        {
            return Mathf.RoundToInt(quest.activeQuestInfo.bonusChance);
        }

        /// <summary>
        /// Returns the total number of quests completed.
        /// </summary>
        public int GetNumOfHelp()
        {
            return quest.numOfQuestsCompleted;
        }

        public string GetTimeRemainingFormatted()
        {
            return GGEventDefinition.FormatTimeSpan(GetTimeRemaining());
        }

        public GameObject GetRequestItemPrefab()
        {
            return GetItemDefinition(quest.activeQuestInfo.requestedItemId).Prefab;
        }

        public GameObject GetRewardItemPrefab()
        {
            return GetItemDefinition(quest.activeQuestInfo.rewardedItemId).Prefab;
        }

        /// <summary>
        /// The ship counts as visible when at least one Kala_Ship object is registered; GetShip
        /// takes the first one and needs that list to exist and be non-empty.
        /// </summary>
        public bool IsVisible()
        {
            MatchObjectDefinition definition = GetItemDefinition("Kala_Ship");
            return DrawnObject.DrawnObjectLists.ContainsKey(definition) && DrawnObject.DrawnObjectLists[definition].Count > 0;
        }

        public DrawnObject GetShip()
        {
            MatchObjectDefinition definition = GetItemDefinition("Kala_Ship");
            return DrawnObject.DrawnObjectLists[definition][0];
        }

        /// <summary>
        /// Counts the live requested items in the camp, capped at what is still needed: with 7 in
        /// the camp, 5 requested and 2 collected, it returns 3.
        /// </summary>
        public int GetCountOfRequestedItemAvailableInCamp()
        {
            MatchObjectDefinition definition = GetItemDefinition(quest.activeQuestInfo.requestedItemId);

            if (!DrawnObject.DrawnObjectLists.ContainsKey(definition))
            {
                return 0;
            }

            List<DrawnObject> objs = DrawnObject.DrawnObjectLists[definition].Where(d => !d.Dead).ToList();

            return Mathf.Clamp(objs.Count, 0, GetRemainingItemCount());
        }

        public void CollectAvailableItemsFromCamp()
        {
            int collectedCount = Mathf.Min(GetCountOfRequestedItemAvailableInCamp(), GetRemainingItemCount());
            DrawnObject kalaShip = GetShip();
            MatchObjectDefinition definition = GetItemDefinition(quest.activeQuestInfo.requestedItemId);
            // The item list is taken now, so the delayed call below flies these same objects even
            // if the camp changes during the 0.5 s wait.
            List<DrawnObject> objs = DrawnObject.DrawnObjectLists[definition].Where(d => !d.Dead).ToList();

            // When the modal is open, it is hidden first, and the flight starts half a second
            // later.
            if (Singleton<InLevel_UIEventHandler>.Exists && Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf)
            {
                Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();
                LeanTween.delayedCall(0.5f, () => CollectItems(collectedCount, kalaShip, objs));
            }
            else
            {
                CollectItems(collectedCount, kalaShip, objs);
            }
        }

        /// <summary>
        /// Each item gets a trail effect and tweens to the ship over 1 second. Progress goes up
        /// only as each tween finishes, so IsCompleted stays false until the last item lands. The
        /// item is destroyed, the counter goes up, and the hit effect and sound play, plus the
        /// completion sound once the requested count is reached.
        /// </summary>
        private void CollectItems(int count, DrawnObject ship, List<DrawnObject> objs)
        {
            for (int i = 0; i < count; i++)
            {
                DrawnObject d = objs[i];
                GameObject itemTrailFX = Globals.CreateFromPrefab("ItemTrailFX");
                itemTrailFX.transform.SetParent(d.Root.transform);
                itemTrailFX.transform.localPosition = Vector3.zero;
                LeanTween.move(d.Root, ship.DrawnCenter, 1f).setEase(LeanTweenType.easeInOutCubic).setOnComplete(() =>
                {
                    d.DestroyDrawnObject();
                    quest.activeQuestInfo.collectedItemCount++;

                    Globals.CreateFromPrefabAt("ItemHitFX", ship.DrawnCenter);
                    Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_ItemHitsShip);

                    if (IsCompleted())
                    {
                        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_QuestConditionComplete);
                    }
                });
            }
        }

        /// <summary>
        /// The rewards come as a rucksack that flies from the ship to a free cell, filled with
        /// rewardItemCount copies of the reward item, which is looked up by its prefab's name.
        /// </summary>
        public void CompleteQuest()
        {
            if (Singleton<InLevel_UIEventHandler>.Exists)
            {
                if (Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.gameObject.activeSelf)
                {
                    Singleton<InLevel_UIEventHandler>.Instance.DailyQuestModal.Hide();
                }
            }

            DrawnObject rucksack = DrawnObject.CreateAtPointAndSwoopToFreeCell("QuestGiver_Rucksack", GetShip().DrawnCenter);
            rucksack.CustomLootBundle.Clear();
            for (int i = 0; i < quest.activeQuestInfo.rewardItemCount; i++)
            {
                rucksack.CustomLootBundle.AddLoot(DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions[GetRewardItemPrefab().name]));
            }

            // A bonus rucksack holding bonusItemCount copies of the bonus item is added only when
            // the percentage roll succeeds.
            bool bonus = ThrowDiceForBonus();
            if (bonus)
            {
                DrawnObject bonusRucksack = DrawnObject.CreateAtPointAndSwoopToFreeCell("QuestGiver_Rucksack_Bonus", GetShip().DrawnCenter);
                bonusRucksack.CustomLootBundle.Clear();
                for (int i = 0; i < quest.activeQuestInfo.bonusItemCount; i++)
                {
                    bonusRucksack.CustomLootBundle.AddLoot(DrawnObject.Create_SaveData(MatchObjectDefinition.Definitions[quest.activeQuestInfo.bonusItemId]));
                }
            }
            GGAnalyticsHelper.SendDailyQuestEvent(quest.activeQuestInfo.questId, "collect");
            Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Kala_TapCollectReward);
            // activeQuestInfo is cleared last because the dice roll and the analytics event read
            // it. After that HasQuest is false, so the next ChooseNewQuest sends no time_out
            // event.
            quest.numOfQuestsCompleted++;
            quest.previousQuestId = quest.activeQuestInfo.questId;
            quest.activeQuestInfo = null;
        }

        /// <summary>
        /// Rolls 0–99 against the chance as a percentage: a chance of 25 succeeds on 25 of the 100
        /// values, 0 never succeeds, and 100 or more always does.
        /// </summary>
        public bool ThrowDiceForBonus()
        {
            int random = UnityEngine.Random.Range(0, 100);
            return random < quest.activeQuestInfo.bonusChance;
        }

        private MatchObjectDefinition GetItemDefinition(string objId)
        {
            return MatchObjectDefinition.Definitions[objId];
        }

        public SaveData_DailyQuest GetSaveDataObject()
        {
            return quest.GetSaveDataObject();
        }

        /// <summary>
        /// World position where the ship is spawned.
        /// </summary>
        private static Vector3 k_KalaSpawnPoint = new Vector3(5.6f, 5.9f, 0f);

        public const string DATA_FILE_NAME = "_Data_DailyQuests";
        public const string DATA_TAB_NAME = "DailyQuests";
        /// <summary>
        /// The shared quest state that every method reads and changes, and the one
        /// GetSaveDataObject exposes.
        /// </summary>
        public DailyQuest quest { get; private set; }

        /// <summary>
        /// Number of camp entries needed before the feature can be enabled.
        /// </summary>
        private const int DAILY_QUEST_CAMP_ENTRY_REQUIREMENT = 2;
        /// <summary>
        /// Local hour of the daily rollover.
        /// </summary>
        private const int DAILY_QUEST_REFRESH_TIME = 7;
        private readonly List<DailyQuestData> allData = new List<DailyQuestData>();
        private readonly Dictionary<string, DailyQuestData> dataById = new Dictionary<string, DailyQuestData>();
        /// <summary>
        /// Intro text keys; one is picked at random for each new quest.
        /// </summary>
        private static readonly string[] QUEST_TEXT_KEYS = { "Daily_Quest_Giver_Intro_01",
                                                            "Daily_Quest_Giver_Intro_02",
                                                            "Daily_Quest_Giver_Intro_03",
                                                            "Daily_Quest_Giver_Intro_04",
                                                            "Daily_Quest_Giver_Intro_05",
                                                            "Daily_Quest_Giver_Intro_06",
                                                            "Daily_Quest_Giver_Intro_07",
                                                            "Daily_Quest_Giver_Intro_08",
                                                            "Daily_Quest_Giver_Intro_09",
                                                            "Daily_Quest_Giver_Intro_10" };
    }
}
