/*
 * Keeps an in-memory table of named stat values and notifies subscribers when a value changes.
 * TrackStat registers callbacks per key. Update overwrites a value and Increment adds to an
 * integer one; both then call triggerCallbacks, which passes the key and its new value to each
 * callback for that key in registration order. Nothing is persisted, and a callback registered
 * later only sees later changes.
 */
using System;
using BrataRen.Framework.Services;

using System.Collections.Generic;

using UnityEngine;

namespace BrataRen.MergeDragons
{
    public class StatsManager : IStatsManager
    {
        /// <summary>
        /// Values are boxed, so Update can store any type under a key.
        /// </summary>
        private readonly Dictionary<string, object> statMap = new Dictionary<string, object>();
        private readonly Dictionary<string, List <Action<string, object>>> callbackMap = new Dictionary<string, List<Action<string, object>>>();

        #region Public Methods

        public StatsManager() {}

        public void TrackStat(string i_statKey, Action<string, object> i_callback) 
        { 
            // Empty keys and null callbacks are silently ignored.
            if(!String.IsNullOrEmpty(i_statKey) && i_callback != null)
            {
                List<Action<string, object>> callbackList = null;
                if(!callbackMap.ContainsKey(i_statKey))
                {
                    callbackList = new List<Action<string, object>> ();
                    callbackMap[i_statKey] = callbackList;
                }
                else
                {
                    callbackList = callbackMap[i_statKey];
                }

                callbackList.Add(i_callback);
            }
        }

        public void Update(string i_statKey, object i_value) 
        {
            Debug.Log("Update 001");
            if(!String.IsNullOrEmpty(i_statKey))
            {
                statMap[i_statKey] = i_value;
                Debug.Log("Update 002");
                triggerCallbacks(i_statKey);
            }
        }

        public void Increment(string i_statKey, int i_incrementValue)
        {
            if(!String.IsNullOrEmpty(i_statKey))
            {
                int value = 0;
                if(statMap.ContainsKey(i_statKey))
                {
                    // The unboxing cast needs a boxed int, so a value of another type stored
                    // through Update makes it throw InvalidCastException. A missing key starts
                    // from 0, so Increment("k", 3) on a fresh key stores 3.
                    value = (int)statMap[i_statKey];
                }

                value += i_incrementValue;

                statMap[i_statKey] = value;

                triggerCallbacks(i_statKey);             
            }
        }

        #endregion //Public Methods

        #region Private Methods

        private void triggerCallbacks(string i_statKey)
        {
            Debug.Log("triggerCallbacks 001");
            // Keys with no subscribers are skipped; the value is read from statMap at call time,
            // so callbacks see the value just written.
            if(callbackMap.ContainsKey(i_statKey))
            {
                Debug.Log("triggerCallbacks 002");
                foreach(Action<string, object> item in callbackMap[i_statKey])
                {
                    Debug.Log("triggerCallbacks 003");
                    item(i_statKey, statMap[i_statKey]);
                }
            }
        }
        #endregion //Private Methods

        public void Awake()
        {
        }

        public void Start()
        {
        }

        public void Destroy()
        {
        }

    }
}
