/*
 * Spawns alarm-clock bonus items on the home board as the player's star count passes fixed goals,
 * and tracks which alarms have been bought. Three alarms share one prefab but differ in timeout
 * and discount, and the star goals come in three groups of three. Spawned goals, purchased ids and
 * the total sleep reduction are static state. OnLoad and OnSave copy that state to and from player
 * save data. At most three alarm bonuses, counting those on cells and those inside loot orbs, are
 * meant to exist at once. Buying one replaces its board item with a purchased prefab and sets the
 * reduction to 15 per purchase.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class GGAlarmClock
    {
        public string id;
        public string iapId;
        public string prefabName;
        public int sleepReduction;
        public int timeout;
        public int discount;
        public string attachedDrawnObjectGuid;

        public GGAlarmClock(string id, string iapId, string prefabName, int sleepReduction, int timeout, int discount)
        {
            this.id = id;
            this.iapId = iapId;
            this.prefabName = prefabName;
            this.sleepReduction = sleepReduction;
            this.timeout = timeout;
            this.discount = discount;
        }
    }

    public static class GGAlarmClockManager
    {
        /// <summary>
        /// The order matters: GetNextAlarmClock offers the first entry that is neither purchased
        /// nor already attached to a board bonus.
        /// </summary>
        static readonly List<GGAlarmClock> alarmClocks = new List<GGAlarmClock>
        {
            new GGAlarmClock("alarm_bonus_1", "alarm_bonus_1", "Alarm_Bonus_0", 15, 1800, 75),
            new GGAlarmClock("alarm_bonus_2", "alarm_bonus_2", "Alarm_Bonus_0", 15, 7200, 25),
            new GGAlarmClock("alarm_bonus_3", "alarm_bonus_3", "Alarm_Bonus_0", 15, 86400, 0)
        };

        /// <summary>
        /// Ascending order is relied on by OnEnterHome, which treats the last three entries as the
        /// only ones that can still be awarded late.
        /// </summary>
        static readonly List<int> starGoals = new List<int>
        {
            10, 15, 22,
            40, 55, 70,
            125, 135, 145
        };

        // SAVE DATA
        static HashSet<string> purchasedAlarmIds = new HashSet<string>();
        static HashSet<int> spawnedStarGoals = new HashSet<int>();
        static int totalSleepReduction;

        public static void OnLoad(SaveData_PlayerData playerData)
        {
            spawnedStarGoals = new HashSet<int>(playerData.spawnedStarGoals);
            purchasedAlarmIds = new HashSet<string>(playerData.purchasedAlarmIds);
            totalSleepReduction = playerData.totalSleepReduction;
        }

        public static void OnSave(SaveData_PlayerData playerData)
        {
            playerData.spawnedStarGoals = spawnedStarGoals.ToList();
            playerData.purchasedAlarmIds = purchasedAlarmIds.ToList();
            playerData.totalSleepReduction = totalSleepReduction;
        }

        public static GGAlarmClock GetNextAlarmClock()
        {
            // Except compares the alarm instances taken from board bonuses against this list's
            // entries with default equality.
            return alarmClocks
                .Where(a => !purchasedAlarmIds.Contains(a.iapId))
                .Except(GetAlarmBonusesOnBoard().Where(a => a.alarmClock != null).Select(a => a.alarmClock))
                .FirstOrDefault();
        }

        public static GGAlarmClock GetAlarmClockWithId(string id)
        {
            return alarmClocks.FirstOrDefault(a => a.id.Equals(id));
        }

        public static GGAlarmClock GetAlarmClockWithStoreId(string storeId)
        {
            return alarmClocks.FirstOrDefault(a => a.iapId.Equals(storeId));
        }

        public static void OnStarCountUpdated()
        {
            if (!IsEnabled())
                return;

            if (!IsInHome())
                return;

            if (!CanSpawnAlarm())
                return;

            // Every reached, unspawned goal up to the allowed count spawns one bonus, so a large
            // star jump can spawn several at once.
            var points = GetAwardingStarGoals(GetStarCount());

            foreach (var point in points)
                SpawnFor(point);
        }

        static IEnumerable<int> GetAwardingStarGoals(int starCount)
        {
            int boardCount = GetAlarmBonusCountOnBoard();
            int purchaseCount = purchasedAlarmIds.Count;
            // The limit is the number of alarms neither on the board nor bought, capped at 3. With
            // 1 on the board and 1 purchased it is 3 − 2 = 1. With a star count of 30 and nothing
            // spawned, goals 10, 15 and 22 qualify, and only 10 is taken.
            int max = Mathf.Clamp(alarmClocks.Count - (boardCount + purchaseCount), 0, 3);
            
            return starGoals
                .Where(s => s <= starCount)
                .Except(spawnedStarGoals)
                .Take(max);
        }

        static bool IsEnabled() => MergeDragonsAppConfig.ALARM_BONUSES_ENABLED;
        static bool HasRemainingAlarms() => purchasedAlarmIds.Count < alarmClocks.Count;
        static bool HasRemainingStarGoals() => spawnedStarGoals.Count < starGoals.Count;
        static bool CanSpawnAlarm() => HasRemainingAlarms() && HasRemainingStarGoals() && GetAlarmBonusCountOnBoard() < 3;

        public static void OnEnterHome()
        {
            if (!IsEnabled())
                return;

            if (!CanSpawnAlarm())
                return;

            int stars = GetStarCount();
            // On entering home, every reached goal except the final three is marked as spawned
            // without spawning anything. With 130 stars, goals 10 to 70 are consumed silently, and
            // only 125 then spawns a bonus.
            var toSkip = starGoals
                .Take(starGoals.Count - 3)
                .Where(g => g <= stars && !spawnedStarGoals.Contains(g));
            foreach (var skip in toSkip)
                spawnedStarGoals.Add(skip);

            var matched = GetAwardingStarGoals(stars);
            foreach (var star in matched)
                SpawnFor(star);
        }

        public static void OnPurchaseAlarm(string alarmStoreId)
        {
            var alarmClock = GetAlarmClockWithStoreId(alarmStoreId);
            purchasedAlarmIds.Add(alarmClock.id);
            // Recomputed from the count rather than incremented, so repeating a purchase of an id
            // already in the set does not raise it.
            totalSleepReduction = purchasedAlarmIds.Count * 15;
            // Saved right away so the purchase survives even if the game closes before the next
            // regular save.
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());

            if (IsInHome())
            {
                // The unpurchased board item for this alarm is removed and a purchased-style item
                // is dropped into a free cell instead.
                var onBoard = GetInGameAlarmBonusWithId(alarmClock.id);
                if (onBoard != null)
                    onBoard.drawnObject.DestroyDrawnObject();

                var prefab = PrefabDB.GetPrefab("Alarm_Bonus_1");
                var obj = DrawnObject.CreateInFreeCell(prefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true, true, false);
            }

            Modal_TimedBonus.Event_PurchaseSuccess(alarmClock);
        }

        static Component_AlarmBonus GetInGameAlarmBonusWithId(string alarmId)
        {
            var bonuses = GetAlarmBonusesOnBoard();
            foreach (var bonus in bonuses)
            {
                if (bonus.alarmClock == null)
                    continue;

                if (bonus.alarmClock.id.Equals(alarmId))
                    return bonus;
            }

            return null;
        }

        static int GetAlarmBonusCountOnBoard()
        {
            return
                GetAlarmBonusesOnBoard().Count() +
                GetAlarmBonusesInsideOrbs().Count();
        }

        static IEnumerable<Component_AlarmBonus> GetAlarmBonusesOnBoard()
        {
            var candidates = GameObject.FindObjectsOfType<Component_AlarmBonus>();
            return candidates.Where(a => a.isOnCell);
        }

        public static IEnumerable<DrawnObject> GetAlarmBonusesInsideOrbs()
        {
            // Orb contents are matched by the name of the first loot prefab, so only orbs whose
            // bundle starts with the unpurchased alarm prefab are counted.
            return GameObject
                .FindObjectsOfType<LootOrb>()
                .Select(o => o.GetComponent<DrawnObject>())
                .Where(obj => obj.HasCustomLoot)
                .Where(obj => obj.CustomLootBundle.GetPrefabAtIndex(0).name.Equals("Alarm_Bonus_0"));
        }

        public static void OnAlarmsMerge()
        {
            // A merge overrides the per-purchase total with a fixed 50.
            totalSleepReduction = 50;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public static int GetSleepReduction()
        {
            return totalSleepReduction;
        }

        static bool IsInHome()
        {
            return Game.InAHomeArea;
        }

        static int GetStarCount()
        {
            return Game.Instance.CurrentLevel.Data.GoalsCompleteInAllChains;
        }

        static void SpawnFor(int starGoal)
        {
            // The goal is marked before spawning, so it is consumed even if placement does nothing
            // visible.
            spawnedStarGoals.Add(starGoal);

            var prefab = PrefabDB.GetPrefab("Alarm_Bonus_0");
            var obj = DrawnObject.CreateInFreeCell(prefab, PrefabDB.GetPrefab("ParticleRoot_EarthImpact"), true, true, false);

            Singleton<AudioManager>.Instance.PlayAt(Singleton<AudioManager>.Instance.SFX_StarImpact, obj.Root);
        }
    }
}
