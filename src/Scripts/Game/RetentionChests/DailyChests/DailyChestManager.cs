/*
 * Tracks the one daily chest as static state: the local time of the last claim and how many chests
 * have been claimed. OnLoad and OnSave persist these as a UTC file time and a count. Queries
 * compare the current time with the last claim plus a 23-hour interval. TryClaimChest spawns the
 * next chest at the plinth, resets the timer and saves.
 */
using System;
using UnityEngine;
using BrataRen.MergeDragons;

namespace BrataRen.MergeDragons
{
    public class GGDailyChestsManager
    {      
        private static TimeSpan dailyChestInterval = new TimeSpan(0, 23, 0, 0);
        /// <summary>
        /// Starting five days back leaves the chest unlocked until OnLoad replaces this value.
        /// </summary>
        private static DateTime timeOfLastDailyChest = DateTime.Now - TimeSpan.FromDays(5);
        private static int totalDailyFreeChestsReceived = 0;
        private const string plinthID = "DailyChestPlinth_Root";
        private static MatchObjectDefinition plinthDef;

        public static void OnLoad(SaveData_PlayerData data)
        {
            timeOfLastDailyChest = DateTime.FromFileTimeUtc(data.timeOfLastDailyChest).ToLocalTime();
            totalDailyFreeChestsReceived = data.totalDailyChestsReceived;
        }

        public static void OnSave(SaveData_PlayerData data)
        {
            data.timeOfLastDailyChest = timeOfLastDailyChest.ToFileTimeUtc();
            data.totalDailyChestsReceived = totalDailyFreeChestsReceived;
        }

        public static bool IsDailyChestUnlocked()
        {           
            return DateTime.Now > timeOfLastDailyChest + dailyChestInterval;
        }

        public static TimeSpan GetTimeUntilDailyChestUnlocked()
        {
            // Goes negative after unlock, e.g. a claim 25 hours ago gives minus 2 hours.
            return timeOfLastDailyChest + dailyChestInterval - DateTime.Now;
        }

        public static void ResetDailyChestTimer()
        {
            timeOfLastDailyChest = DateTime.Now;
            totalDailyFreeChestsReceived++;
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        /// <summary>
        /// Gets the identifier of the next daily chest that can be collected.
        /// </summary>
        public static string GetIdOfNextDailyChest()
        {
            return DailyChestDefinition.GetChestDefinitionAfterDays(totalDailyFreeChestsReceived).ChestId;
        }

        /// <summary>
        /// For use in on-screen text of "you will get a free chest".
        /// </summary>
		public static int GetNextChestNumber()
        {
			// Wraps over the definition list and is one-based, e.g. 9 received with 7 definitions
			// gives 9 % 7 + 1 = 3.
			return totalDailyFreeChestsReceived % DailyChestDefinition.Definitions.Count + 1;
        }

		public static int GetTotalChestsCollected()
		{
			return totalDailyFreeChestsReceived;
		}

        public static float GetFractionOfTimeLeft()
        {
            // Returns the elapsed share of the interval, e.g. 11.5 of 23 hours remaining gives
            // 0.5; it exceeds 1 once the remaining time is negative.
            return 1 - (float)(GetTimeUntilDailyChestUnlocked().TotalSeconds / dailyChestInterval.TotalSeconds);
        }

        public static void TryClaimChest()
        {
            if (IsDailyChestUnlocked())
            {
                // The id must be read before ResetDailyChestTimer, which increments the count that
                // selects the chest.
                string idOfChestToSpawn = GetIdOfNextDailyChest();

                DrawnObject chest = null;
                Vector3 spawnChestPos = GetStartingPointForChest();

                chest = DrawnObject.CreateAtPointAndSwoopToFreeCell(PrefabDB.GetPrefab(idOfChestToSpawn), spawnChestPos, null, PrefabDB.GetPrefab("ParticleRoot_ShopBuyImpact"));

                FloatingText.CreateInfoText("+" + chest.Definition.Name + "!", InfoTextColorID.Green, chest, true, true);
                Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Moon_GachaHit);
                CameraManager.Instance.SetFollowTarget(chest, true);

                ResetDailyChestTimer();

                GGAnalyticsHelper.SendRewardChestEvent("loyalty", "collected", idOfChestToSpawn, -1);
            }
        }

        static Vector3 GetStartingPointForChest()
        {   
            // The plinth definition is looked up once and cached. The first placed plinth supplies
            // the spawn point, and Vector3.zero is used when there is no definition or no placed
            // plinth.
            if (plinthDef == null && MatchObjectDefinition.Definitions.ContainsKey(plinthID))
            {
                plinthDef = MatchObjectDefinition.Definitions[plinthID];
            }

            if (plinthDef != null) 
            {
                if (DrawnObject.DrawnObjectLists.ContainsKey(plinthDef))
                {
                    if (DrawnObject.DrawnObjectLists[plinthDef].Count > 0)
                    {
                        return DrawnObject.DrawnObjectLists[plinthDef][0].DrawnCenter;
                    }
                }
            }

            return Vector3.zero; 
        }
    }
}
