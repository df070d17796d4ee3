/*
 * Represents one victory chest slot: the chest prefab name or the empty marker, whether unlocking
 * has begun, and when it began. State and remaining time come from the current time and the unlock
 * seconds in the chest's definition. Instances convert to save data, storing the start time as a
 * UTC file time.
 */
using UnityEngine;
using System;

namespace BrataRen.MergeDragons.BrataRen.Game.RetentionChests.Victory
{
    public class VictoryChestVO
    {
        public static string k_Empty = "Empty";

        public string m_chestPrefabName = k_Empty;
        public bool m_hasStartedUnlocking = false;
        public DateTime m_timeUnlockStarted = DateTime.Now;

        public SaveData_VictoryChest ToSaveData()
        {
            return new SaveData_VictoryChest() {
                m_chestPrefabName = this.m_chestPrefabName,
                m_timeUnlockStarted = this.m_timeUnlockStarted.ToFileTimeUtc(),
                m_hasStartedUnlocking = this.m_hasStartedUnlocking
            };
        }

        public VictoryChestState GetState()
        {
            // Empty is checked first, then a started chest is Ready or Unlocking by elapsed time;
            // a chest that has not started is Locked.
            if(m_chestPrefabName == k_Empty)
            {
                return VictoryChestState.Empty;
            }

            if(m_hasStartedUnlocking)
            {
                if(IsReady())
                {
                    return VictoryChestState.Ready;
                }

                return VictoryChestState.Unlocking;
            }
            return VictoryChestState.Locked;
        }

        public bool IsReady()
        {
            return TimeSinceUnlockStarted() >= TimeToUnlockFromDefinition();
        }

        public TimeSpan TimeToUnlockFromDefinition()
        {
            return TimeSpan.FromSeconds(MatchObjectDefinition.Definitions[m_chestPrefabName].TimedUnlockSeconds);
        }

        public TimeSpan TimeSinceUnlockStarted()
        {
            return DateTime.Now - m_timeUnlockStarted;
        }

        public int TimeToUnlockInSeconds()
        {
            // Clamped at zero, e.g. 3600 defined and 4000 elapsed gives 0 rather than -400.
            return Mathf.Max(0, (int)(TimeToUnlockFromDefinition() - TimeSinceUnlockStarted()).TotalSeconds);
        }

        public void StartUnlocking()
        {
            m_hasStartedUnlocking = true;
            m_timeUnlockStarted = DateTime.Now;

            // Starting an unlock saves player data at once so the start time is stored.
            GGSaveLoad.SavePlayerData(SaveData_PlayerData.GetSaveDataObject());
        }

        public void SetEmpty()
        {
            m_hasStartedUnlocking = false;
            m_chestPrefabName = k_Empty;
            m_timeUnlockStarted = DateTime.Now;
        }

        public bool IsNotEmpty()
        {
            return m_chestPrefabName != k_Empty;
        }

        public bool IsUnlocking()
        {
            return m_chestPrefabName != k_Empty && m_hasStartedUnlocking;
        }

        public string GetFormattedTimeRemaining()
        {
            return VictoryChestManager.FormatTimeSpanWithUnits(TimeToUnlockFromDefinition() - TimeSinceUnlockStarted());
        }

        public double GetRemainingTimePercentage()
        {
            // Returns elapsed over total unlock time, e.g. 900 of 3600 seconds gives 0.25; it
            // passes 1 once the chest is ready.
            return TimeSinceUnlockStarted().TotalMilliseconds / TimeToUnlockFromDefinition().TotalMilliseconds;
        }
    }
}
