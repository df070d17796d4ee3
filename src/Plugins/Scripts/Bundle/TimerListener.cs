/*
 * Pairs a timer ID with a callback that takes the ID, duration, remaining time and status, the
 * same shape as BundleManager's timerListener.
 */
using System;
using UnityEngine;
using BrataRen.Framework.Services;

namespace BrataRen.MergeDragons
{
    public class TimerListener
    {
        public string TimerID;
        public Action<String, double, double, EnumTimerStatus> Callback;

        public TimerListener() { }

        public TimerListener(string i_timerID, Action<String, double, double, EnumTimerStatus> i_callback)
        {
            TimerID = i_timerID;
            Callback = i_callback;
        }
    }
}
