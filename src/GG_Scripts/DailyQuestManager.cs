/*
 * Holds the daily quest state and converts it to and from its save record. DailyQuestData is built
 * from one spreadsheet row and resolves its loot tables. DailyQuestActiveInfo is either rolled
 * from that data or restored from a save. DailyQuest owns the counters, flags, refresh time and
 * the current quest, if there is one. GetSaveDataObject flattens everything into one
 * SaveData_DailyQuest. The loading constructors read that record back, and they rebuild the active
 * quest only when hasActiveQuest is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrataRen.MergeDragons
{
    public class DailyQuest
    {
        public int numOfTimesPlayerEnteredCamp = 0;
        public int numOfQuestsCompleted = 0;
        public bool isEnabled = false;
        public bool hasFeature = false;
        public bool playerHasLookedAtQuest = false;
        /// <summary>
        /// Kept as a DateTime here but saved as a long through ToFileTime, the Windows file-time
        /// count of 100-nanosecond ticks, and read back with FromFileTime.
        /// </summary>
        public DateTime lastRefreshTime = new DateTime(1970, 1, 1);
        /// <summary>
        /// Null means no quest is active. GetSaveDataObject turns this into hasActiveQuest, and the
        /// loading constructor uses that flag to decide whether to rebuild it.
        /// </summary>
        public DailyQuestActiveInfo activeQuestInfo;
        public string previousQuestId = string.Empty;

        public DailyQuest(bool hasFeature)
        {
            this.hasFeature = hasFeature;
        }

        /// <summary>
        /// Restores state from a save. hasFeature is set to true here instead of being copied from
        /// the record.
        /// </summary>
        public DailyQuest(SaveData_DailyQuest saveData)
        {
            hasFeature = true;
            numOfTimesPlayerEnteredCamp = saveData.numOfTimesPlayerEnteredCamp;
            numOfQuestsCompleted = saveData.numOfQuestsCompleted;
            isEnabled = saveData.isEnabled;
            playerHasLookedAtQuest = saveData.playerHasLookedAtQuest;
            // Reverses the ToFileTime conversion done in GetSaveDataObject. FromFileTime returns
            // local time.
            lastRefreshTime = DateTime.FromFileTime(saveData.lastRefreshTime);
            previousQuestId = saveData.previousQuestId;

            if (saveData.hasActiveQuest)
            {
                activeQuestInfo = new DailyQuestActiveInfo(saveData);
            }
        }

        public SaveData_DailyQuest GetSaveDataObject()
        {
            var gsave = new SaveData_DailyQuest();
            gsave.numOfTimesPlayerEnteredCamp = numOfTimesPlayerEnteredCamp;
            gsave.numOfQuestsCompleted = numOfQuestsCompleted;
            gsave.isEnabled = isEnabled;
            gsave.hasFeature = hasFeature;
            gsave.playerHasLookedAtQuest = playerHasLookedAtQuest;
            gsave.lastRefreshTime = lastRefreshTime.ToFileTime();
            gsave.previousQuestId = previousQuestId;

            // The quest fields below are written only when a quest is active. Loading reads them
            // only when this flag is true, so the two must stay in step.
            gsave.hasActiveQuest = activeQuestInfo != null;
            if (gsave.hasActiveQuest)
            {
                gsave.questId = activeQuestInfo.questId;
                gsave.questTextKey = activeQuestInfo.questTextKey;
                gsave.requestedItemId = activeQuestInfo.requestedItemId;
                gsave.requestedItemCount = activeQuestInfo.requestedItemCount;
                gsave.collectedItemCount = activeQuestInfo.collectedItemCount;
                gsave.rewardedItemId = activeQuestInfo.rewardedItemId;
                gsave.rewardItemCount = activeQuestInfo.rewardItemCount;
                gsave.bonusChance = activeQuestInfo.bonusChance;
                gsave.bonusItemId = activeQuestInfo.bonusItemId;
                gsave.bonusItemCount = activeQuestInfo.bonusItemCount;
            }

            return gsave;
        }

        public override string ToString()
        {
            return string.Format("NumOfTimesPlayerEnteredCamp: {0}, NumOfQuestsCompleted: {1}, IsEnabled: {2}, PlayerHasLookedAtQuest: {3}, LastRefreshTime: {4}, ActiveQuestInfo: {5}, " +
                "PreviousQuestId: {6}", numOfTimesPlayerEnteredCamp, numOfQuestsCompleted, isEnabled, playerHasLookedAtQuest, lastRefreshTime, activeQuestInfo, previousQuestId);
        }
    }

    /// <summary>
    /// A rolled quest instance: what the player must deliver, how many they have collected so far,
    /// and the reward and bonus they will get.
    /// </summary>
    public class DailyQuestActiveInfo
    {
        public string questId;
        public string questTextKey;
        public string requestedItemId;
        public int requestedItemCount;
        public int collectedItemCount = 0;
        public string rewardedItemId;
        public int rewardItemCount;
        public float bonusChance;
        public string bonusItemId;
        public int bonusItemCount;

        /// <summary>
        /// Rolls a fresh quest from its definition. The requested count is drawn from the range,
        /// and the reward and bonus items are each picked at random from their loot tables.
        /// questTextKey comes from the caller, not from the data.
        /// </summary>
        public DailyQuestActiveInfo(DailyQuestData data, string questTextKey)
        {
            this.questTextKey = questTextKey;
            questId = data.questId;
            requestedItemId = data.requestedItemId;
            requestedItemCount = data.requestItemCount.Random();
            rewardedItemId = GetRandomLootItem(data.rewardLootTable);
            rewardItemCount = data.rewardItemCount;
            // Converts the definition's fraction into a percentage: 0.25 becomes 25. The saved
            // value is already a percentage, so the save constructor copies it without scaling.
            bonusChance = data.bonusChance * 100;
            // When the bonus table is null, the bonus item is drawn from the reward table instead.
            bonusItemId = GetRandomLootItem(data.bonusLootTable ?? data.rewardLootTable);
            bonusItemCount = data.bonusItemCount;
        }

        /// <summary>
        /// Copies the quest fields as saved. Nothing is re-rolled, so the player keeps the same
        /// request, progress and rewards.
        /// </summary>
        public DailyQuestActiveInfo(SaveData_DailyQuest saveData)
        {
            questId = saveData.questId;
            questTextKey = saveData.questTextKey;
            requestedItemId = saveData.requestedItemId;
            requestedItemCount = saveData.requestedItemCount;
            collectedItemCount = saveData.collectedItemCount;
            rewardedItemId = saveData.rewardedItemId;
            rewardItemCount = saveData.rewardItemCount;
            bonusChance = saveData.bonusChance;
            bonusItemId = saveData.bonusItemId;
            bonusItemCount = saveData.bonusItemCount;
        }

        public override string ToString()
        {
            return string.Format("QuestId: {0}, QuestTextKey: {1}, RequestedItemId: {2}, RequestedItemCount: {3}, CollectedItemCount: {4}, RewardedItemId: {5}, RewardItemCount: {6}, " +
                "BonusChance: {7}, BonusItemId: {8}, BonusItemCount: {9}", questId, questTextKey, requestedItemId, requestedItemCount, collectedItemCount, rewardedItemId, rewardItemCount,
                bonusChance, bonusItemId, bonusItemCount);
        }

        /// <summary>
        /// Picks one loot entry uniformly at random and returns its GameObject name. Random.Range
        /// with int arguments excludes the maximum, so a list of 3 gives an index of 0, 1 or 2. An
        /// empty list makes Range return 0, and indexing then throws.
        /// </summary>
        private string GetRandomLootItem(LootTable lootTable)
        {
            List<GameObject> items = lootTable.GetAllLoots();
            return items[UnityEngine.Random.Range(0, items.Count)].name;
        }
    }

    /// <summary>
    /// One quest definition row. The loot ID strings are resolved into LootTable objects as soon as
    /// the row is constructed.
    /// </summary>
    public class DailyQuestData
    {
        public string questId;
        public RangeI levelRange;
        public int weight;
        public string requestedItemId;
        public RangeI requestItemCount;
        public string rewardLootID;
        public LootTable rewardLootTable;   // Created at runtime
        public int rewardItemCount;
        public float bonusChance;
        public string bonusLootID;
        public LootTable bonusLootTable;    //Created at runtime
        public int bonusItemCount;

        /// <summary>
        /// Reads the columns by their header text. Each cast unboxes the cell value, so a cell of
        /// another type throws InvalidCastException.
        /// </summary>
        public DailyQuestData(ExcelRow excelRow)
        {
            questId = (string)excelRow["Quest ID"];
            levelRange = (RangeI)excelRow["Level Range"];
            weight = (int)excelRow["Weight"];
            requestedItemId = (string)excelRow["Requested Item ID"];
            requestItemCount = (RangeI)excelRow["Requested Amount Range"];
            rewardLootID = (string)excelRow["Reward 1 ID"];
            rewardLootTable = Globals.TryGetLoot(rewardLootID);
            rewardItemCount = (int)excelRow["Reward 1 Amount"];
            bonusChance = (float)excelRow["Bonus Chance"];
            bonusLootID = (string)excelRow["Bonus Reward ID"];
            bonusLootTable = Globals.TryGetLoot(bonusLootID);
            bonusItemCount = (int)excelRow["Bonus Reward Amount"];
        }
    }
}
