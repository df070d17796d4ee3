/*
 * Manages the local-notification setting and works out when reminder notifications should fire.
 * The on/off toggle lives in the DB service, permission and registration go through the
 * push-notification service, and the app-config feature flag gates toggling, permission requests
 * and scheduling. ScheduleNotifications derives energy-refilled, one- and seven-day retention, and
 * dragons-awake fire times, and passes each with its localized text to ScheduleLocalNotification.
 * OnLaunch runs a one-time re-registration for players who already have a stored toggle.
 */
using System;
using UnityEngine;
using I2.Loc;

namespace BrataRen.MergeDragons
{
    public class GGNotifications
    {
        private const string KEY__LOCAL_NOTIF = "local_notif_toggle";
        private const string KEY__MIGRATION = "local_notif_migration";

        /// <summary>
        /// Defaults to off when the key has never been written.
        /// </summary>
        public bool isLocalNotificationsOn
        {
            get { return GGServices.GetDB().GetBool(KEY__LOCAL_NOTIF, false); }
            set { GGServices.GetDB().SetBool(KEY__LOCAL_NOTIF, value, true); }
        }

        public bool isPermissionGranted
        {
            get { return GGServices.GetPushNotification().HasPermission(); }
        }

        public bool isFeatureEnabled
        {
            get { return MergeDragonsAppConfig.LOCAL_NOTIFICATIONS_ENABLED; }
        }

        public void AskForPermission()
        {
            if (!isFeatureEnabled)
            {
                return;
            }

            // This also makes sure we register the user for Push Notifications.

            GGServices.GetPushNotification().Register();
        }

        /// <summary>
        /// Re-registers push notifications once for players who saved the toggle earlier; the
        /// migration flag then blocks repeats, and the toggle value itself is left untouched.
        /// Players with no stored toggle are not marked, so they are migrated on a later launch
        /// once the key exists.
        /// </summary>
        public void OnLaunch()
        {
            bool hasKey = GGServices.GetDB().HasKey(KEY__LOCAL_NOTIF);
            bool migration = GGServices.GetDB().GetBool(KEY__MIGRATION, false);

            if (!migration && hasKey)
            {
                // We're not resetting the setting toggle, only the permission

                Debug.Log("[Notifications] Migrating user from previous provider");

                GGServices.GetPushNotification().Register();
                GGServices.GetDB().SetBool(KEY__MIGRATION, true, true);
            }
        }

        public void ToggleLocalNotifications()
        {
            if (!isFeatureEnabled)
            {
                return;
            }

            // Turning the setting on asks for permission; turning it off only stores the new
            // value.
            isLocalNotificationsOn = !isLocalNotificationsOn;

            if (isLocalNotificationsOn)
            {
                AskForPermission();
            }
        }

        public void ScheduleNotifications()
        {
            if (!isFeatureEnabled || !isLocalNotificationsOn)
            {
                return;
            }

            ScheduleChaliceNotification();
            ScheduleRetentionNotifications();
            ScheduleDragonSleepNotification();
        }

        public void ClearAllNotifications()
        {
        }

        private void ScheduleRetentionNotifications()
        {
            ScheduleLocalNotification(ScriptLocalization.Script.Notifications_1Day_NoPlay, DateTime.Now.AddDays(1));
            ScheduleLocalNotification(ScriptLocalization.Script.Notifications_7Days_NoPlay, DateTime.Now.AddDays(7));
        }

        private void ScheduleChaliceNotification()
        {
            int cap = Currencies.CurrencyCaps[CurrencyID.Energy];
            int amount = Currencies.CurrencyAmounts[CurrencyID.Energy];
            int missingEnergy = cap - amount;

            // Nothing is scheduled when energy is at or above its cap, or when no next-energy time
            // is set.
            if (missingEnergy > 0)
            {
                TimeStamp timestamp = Currencies.s_nextEnergyTime;

                if (timestamp != null)
                {
                    int secondsLeft = timestamp.SecondsLeft;
                    int timeToNextChalice = Currencies.k_energyEveryNSeconds;
                    // The next energy arrives after secondsLeft and each further one after the
                    // fixed interval: cap 10, amount 7, 120 seconds left and a 300-second interval
                    // give 120 + 2×300 = 720 seconds.
                    int totalSeconds = secondsLeft + (missingEnergy - 1) * timeToNextChalice;

                    ScheduleLocalNotification(ScriptLocalization.Script.Notifications_Energy_Full, DateTime.Now.AddSeconds(totalSeconds));
                }
            }
        }

        /// <summary>
        /// Loads the saved home level and schedules a single notification for the largest wake-up
        /// time among dragon homes that have a sleep appointment.
        /// </summary>
        private void ScheduleDragonSleepNotification()
        {
            SaveData_Level saveDataLevel = Level.LoadSaveFileWithID("Level_Home");

            if (saveDataLevel != null && saveDataLevel.m_drawnObjectsData != null)
            {
                bool existsSleeping = false;
                int largestNumber = int.MinValue;

                foreach (SaveData_DrawnObject saveDataDrawnObject in saveDataLevel.m_drawnObjectsData)
                {
                    if (saveDataDrawnObject.m_exists_monsterHome)
                    {
                        SaveData_MonsterHome monsterHome = saveDataDrawnObject.m_monsterHomeComponent;

                        if (monsterHome.m_existsSleepAppt && saveDataDrawnObject.Definition != null && monsterHome.m_relaxerGuids != null)
                        {
                            existsSleeping = true;

                            int dragonsInLab = monsterHome.m_sleeperGuids.Count;
                            float timeWakeUpValue = saveDataDrawnObject.Definition.FloatRegister2;
                            float timeWakeUpSeconds = timeWakeUpValue*60;
                            ulong timeLeft = monsterHome.m_sleepTimeAppointment.m_timestamp - new TimeStamp();
                            int dragonsWakingUpBefore = Mathf.Clamp(dragonsInLab - 1, 0, int.MaxValue);
                            // Dragons wake one after another: the appointment's remaining time
                            // plus FloatRegister2 minutes for each dragon after the first. With
                            // 100 seconds left, three dragons and a value of 5, the total is 100 +
                            // 2×300 = 700 seconds.
                            int totalSeconds = Mathf.CeilToInt(timeLeft + dragonsWakingUpBefore * timeWakeUpSeconds);

                            if (totalSeconds > largestNumber)
                            {
                                largestNumber = totalSeconds;
                            }
                        }
                    }
                }

                // Nothing is scheduled when no home has a sleep appointment or the largest total
                // is not positive.
                if (existsSleeping && largestNumber > 0)
                {
                    ScheduleLocalNotification(ScriptLocalization.Script.Notifications_Dragons_Awake, DateTime.Now.AddSeconds(largestNumber));
                }
            }
        }

        private void ScheduleLocalNotification(string text, DateTime fireTime)
        {
        }
    }
}
