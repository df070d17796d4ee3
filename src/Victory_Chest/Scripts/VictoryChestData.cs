/*
 * Holds a three-slot inventory of victory chests as static state, where each slot is empty,
 * locked, unlocking or ready according to its VictoryChestVO. New chests go into the first empty
 * slot, and a chest can start unlocking only while no other chest is mid-unlock. Collecting a
 * chest empties its slot. Adding, starting and collecting send analytics and raise UpdatedChests
 * for listeners. The tier index comes from home healed-land stats, and the time helpers format
 * unlock times with localized unit strings.
 */
using System;
using UnityEngine;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public class VictoryChestManager
    {
        /// <summary>
        /// Initialized with an empty handler so it can be invoked directly even when nothing has
        /// subscribed.
        /// </summary>
        public static event Action UpdatedChests = () => { };

        /// <summary>
        /// Inclusive upper bounds of healed land for tiers 0 and 1; anything above the second bound
        /// is tier 2.
        /// </summary>
        static int[] CHEST_THRESHOLDS = new int[] { 199, 374 };

        public static VictoryChestVO[] chestsInventory = new VictoryChestVO[]
        {
            new VictoryChestVO(),
            new VictoryChestVO(),
            new VictoryChestVO()
        };

        public static int chestCount = 3;

        public static bool FeatureIsActive()
        {
            return MergeDragonsAppConfig.RETENTION_CHESTS_ENABLED;
        }        

        public static void DeleteChestsInventory()
        {
            chestsInventory = new VictoryChestVO[]
            {
                new VictoryChestVO(),
                new VictoryChestVO(),
                new VictoryChestVO()
            };
        }

        public static int GetCurrentTierIndex()
        {
            int dragonsRescued;

            if (LevelDataManager.LevelData["Level_Home"].HomeStats != null)
            {
                dragonsRescued = LevelDataManager.LevelData["Level_Home"].HomeStats.m_healedLand;

                // E.g. 199 gives tier 0, 200 and 374 give tier 1, and 375 gives tier 2; without
                // HomeStats the tier is 0.
                if (dragonsRescued <= CHEST_THRESHOLDS[0])
                {
                    return 0;
                }
                else if (dragonsRescued <= CHEST_THRESHOLDS[1])
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }

            return 0;
        }

        public static void AddNewChestToInventory(string prefabName)
        {
            if (IsThereFreeSpace())
            {
                // The occupied count is taken before the new chest is placed.
                GGAnalyticsHelper.SendRewardChestEvent("victory", "received", prefabName, NumberOfOccupiedSlots());

                for(int i = 0; i < chestsInventory.Length; i++)
                {
                    if(chestsInventory[i].m_chestPrefabName == VictoryChestVO.k_Empty)
                    {
                        // Only the first empty slot is filled. The chest starts locked, and the
                        // time set here is replaced when unlocking begins.
                        chestsInventory[i].m_chestPrefabName = prefabName;
                        chestsInventory[i].m_timeUnlockStarted = DateTime.Now;
                        chestsInventory[i].m_hasStartedUnlocking = false;
                        UpdatedChests();

                        Debug.Log("[BRATAREN] Victory Chest: Added chest");

                        break;
                    }
                }
            }
            else
            {
                GuiManager.ErrorMessage("Tried to add victory chest to inventory but it's full.");
            }
        }

        public static void OnLoad(SaveData_PlayerData data)
        {
            // Save entries are copied field by field, by position, into the existing slot objects
            // rather than replacing them.
            for (int i = 0; i < data.victoryChestsInventory.Count; i++) 
            {
                VictoryChestVO chestSave = data.victoryChestsInventory[i].ToVictoryChestVO();
                chestsInventory[i].m_chestPrefabName = chestSave.m_chestPrefabName;
                chestsInventory[i].m_timeUnlockStarted = chestSave.m_timeUnlockStarted;
                chestsInventory[i].m_hasStartedUnlocking = chestSave.m_hasStartedUnlocking;
            }
        }

        public static void OnSave(SaveData_PlayerData data)
        {
            foreach(VictoryChestVO chest in chestsInventory)
            {
                SaveData_VictoryChest saveChest = chest.ToSaveData();
                data.victoryChestsInventory.Add(saveChest);
            }
        }

        public static int NumberOfOccupiedSlots()
        {
            int count = 0;
            
            foreach( VictoryChestVO chest in chestsInventory ) 
            {
                if(chest.m_chestPrefabName != VictoryChestVO.k_Empty)
                {
                    count++;
                }
            }
            return count;
        }

        public static bool IsThereFreeSpace()
        {
            foreach (VictoryChestVO chest in chestsInventory)
            {
                if(chest.m_chestPrefabName == VictoryChestVO.k_Empty)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Is the player currently unlocking a chest
        /// </summary>
        public static bool IsUnlockingInProgress()
        {
            foreach (VictoryChestVO chest in chestsInventory)
            {
                // A chest counts as in progress only while it has started and is not yet past its
                // unlock time, so a ready chest no longer blocks a new unlock.
                if (chest.m_hasStartedUnlocking && !chest.IsReady())
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Get the chest that is currently unlocking, if any
        /// </summary>
        public static VictoryChestVO GetChestCurrentlyUnlocking()
        {
            foreach (VictoryChestVO chest in chestsInventory)
            {
                if (chest.m_hasStartedUnlocking && !chest.IsReady())
                {
                    return chest;
                }
            }
            return null;
        }

        /// <summary>
        /// Determine if the player can start another unlock timer. Only one unlock
        /// timer can be active at a time
        /// </summary>
        public static bool CanStartUnlocking()
        {
            return !IsUnlockingInProgress();
        }

        /// <summary>
        /// Empties a chest slot, reporting the chest as collected or as skipped
        /// </summary>
        public static void CollectChest(int chestIndex, bool isSkipped = false)
        {
            // Status, remaining seconds and occupied count are read before SetEmpty so the
            // analytics event describes the chest being removed; a skipped chest can report
            // remaining seconds above zero.
            VictoryChestVO chest = chestsInventory[chestIndex];
            string status = isSkipped ? "unlock_skipped" : "collected";
            int timeRemaining = chest.TimeToUnlockInSeconds();

            GGAnalyticsHelper.SendRewardChestEvent("victory", status, chest.m_chestPrefabName, NumberOfOccupiedSlots(), timeRemaining);

            chest.SetEmpty();
            // Saving follows emptying so the stored inventory drops the chest, and listeners are
            // told last.
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
            UpdatedChests();
        }

        #region Time Management

        public static string FormatTimeSpanWithUnits(TimeSpan timeSpan)
        {
            // A negative span, as after the unlock time has passed, shows zero seconds.
            if (timeSpan.Ticks < 0)
            {
                return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, 0);
            }

            if (timeSpan.TotalHours > 0)
            {
                // Days fold into the hour figure, e.g. 1 day 2:05:03 gives 26 hours, 5 minutes and
                // 3 seconds in the localized unit formats.
                return string.Format("{0} {1} {2}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24), string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }
            else if (timeSpan.TotalMinutes > 0)
            {
                return string.Format("{0} {1}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Minute_Unit, timeSpan.Minutes), string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds));
            }

            return string.Format(I2.Loc.ScriptLocalization.Script.Time_Second_Unit, timeSpan.Seconds);
        }

        public static string FormatHours(TimeSpan timeSpan)
        {
            // Whole hours only, with days folded in; minutes and seconds are dropped.
            return string.Format("{0}", string.Format(I2.Loc.ScriptLocalization.Script.Time_Hour_Unit, timeSpan.Hours + timeSpan.Days * 24));
        }

        public static void StartUnlocking(int chestIndex)
        {
            VictoryChestVO chest = chestsInventory[chestIndex];
            chest.StartUnlocking();
            UpdatedChests();

            // The unlock is saved inside the chest's StartUnlocking before listeners and analytics
            // run.
            GGAnalyticsHelper.SendRewardChestEvent("victory", "unlock_started", chest.m_chestPrefabName, NumberOfOccupiedSlots());
        }

        public static void Debug_ReduceUnlockTimeInUnlockingChest()
        {
            for(int i = 0; i < chestsInventory.Length; i++)
            {
                VictoryChestVO chest = chestsInventory[i];
                if (chest.IsUnlocking())
                {
                    // Backdates the start so 30 seconds remain, e.g. a 3600-second chest is
                    // treated as started 3570 seconds ago.
                    chest.m_timeUnlockStarted = DateTime.Now - chest.TimeToUnlockFromDefinition() + TimeSpan.FromSeconds(30);
                }
            }
        }

        /// <summary>
        /// Only raises UpdatedChests, so listeners refresh when an unlock finishes.
        /// </summary>
        public static void ChestIsNowReady()
        {
            UpdatedChests();
        }

        #endregion Time Management
    }
}
