/*
 * Holds one timer's ID, start time, duration in seconds, status, remaining time and a sync flag. A
 * new timer starts as STOPPED with RemainingTime 0.
 */
using System;

namespace BrataRen.MergeDragons
{
    public class TimerData
    {
        public TimerData(String i_id, DateTime i_activationTime, double i_duration, bool i_remoteSyncFlag = false)
        {
            ID = i_id;
            ActivationTime = i_activationTime;
            Duration = i_duration;
            Status = EnumTimerStatus.STOPPED;
            RemoteSyncFlag = i_remoteSyncFlag;
        }

        public string ID { get; set; }
        public DateTime ActivationTime { get; set; }
        public double RemainingTime { get; set; }
        public double Duration { get; set; }
        public EnumTimerStatus Status { get; set; }
        public bool RemoteSyncFlag { get; set; }

        /// <summary>
        /// Returns elapsed time divided by Duration: 300 seconds elapsed on a 1200-second timer
        /// gives 0.25, and the result exceeds 1 once the duration has passed.
        /// </summary>
        public double GetRemainingTimePercentage()
        {
            return TimeSinceUnlockStarted().TotalSeconds / Duration;
        }

        public TimeSpan TimeSinceUnlockStarted()
        {
            return DateTime.Now - ActivationTime;
        }
    }
}
