/*
 * Holds named countdown timers, saves them as one JSON list in the local database, and ticks the
 * ones that have listeners once per second of unscaled time. Awake must run before Start, because
 * Start reads the saved list and logs through the logger created in Awake. A timer is added, then
 * started, which stamps ActivationTime, then observed through AddListener. AddListener starts a
 * single coroutine that counts RemainingTime down, marks timers EXPIRED and saves, reports to
 * listeners, and stops once no listener remains. Separately, it fetches server UTC to keep an
 * offset from the local clock and a flag telling callers whether that offset is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace BrataRen.MergeDragons
{
    public class TimerManager : ITimerManager
    {
        private readonly object syncLock = new object();
        /// <summary>
        /// Starts true, so remote time counts as unsynced until a server reply succeeds; it is
        /// cleared by a successful fetch and set again on error or by MarkRemoteTimeDirty.
        /// </summary>
        public bool remoteTimerDityFlag = true;

        public double RemoteLastUpdatedTime { get; private set; }
        public DateTime RemoteLastUpdatedLocalTime { get; private set; }
        /// <summary>
        /// Server seconds minus whole local epoch seconds at the moment the reply arrived; adding
        /// it to local epoch seconds estimates server time.
        /// </summary>
        public double RemoteLocalTimeDelta { get; private set; }


		private Dictionary<string, TimerData> timerMap;
		private List<TimerListener> timerListenerList;
		/// <summary>
		/// The single ticking coroutine; null means none is running, which StartTimeTracking checks
		/// before starting another.
		/// </summary>
		private Coroutine timerCoroutine;
        protected LogWriter logger;

        public TimerManager()
        {
        }

        public void Awake()
        {
            logger = GGLogger.GetLogWriter(GetType(), false);
            timerMap = new Dictionary<string, TimerData>();
            timerListenerList = new List<TimerListener>();
        }

		public void Destroy()
		{
            UnityEngine.Debug.Log("............................................................... DESTROY 1!!!!");
			if (timerCoroutine != null) {
				// Stops the ticking coroutine so it no longer changes timers or calls listeners
				// after teardown.
				SceneAttachment.KillCoroutine (timerCoroutine);
				timerCoroutine = null;

                UnityEngine.Debug.Log("............................................................... DESTROY 2!!!!");
			}
		}

		public void Start()
		{
			readFromDisk ();
		}

        public void UpdateRemoteTime()
        {
            // The call is asynchronous: the result arrives in one of the two handlers below, and
            // until then the flag and offset keep their old values.
            GGServices.GetGameBackendService().GetCommonBackendSubService().GetCurrentServerUTC("tSync", onGetCurrentServerUTCSuccess, onGetCurrentServerUTCError);
        }

        void onGetCurrentServerUTCSuccess(string i_callbackPayload, double? i_serverUTCAsS, double? i_serverUTCAsMS)
        {
            UnityEngine.Debug.Log("--------------------->>> TimerManager.UpdateRemoteTime.Success (i_callbackPayload:"+ i_callbackPayload +" - serverUTCAsS:"+ i_serverUTCAsS+" - serverUTCAsMS: "+ i_serverUTCAsMS  +")");
            // A reply without a seconds value changes nothing, leaving the flag as it was.
            if (i_serverUTCAsS.HasValue)
            {
                RemoteLastUpdatedTime = i_serverUTCAsS.Value;
                RemoteLastUpdatedLocalTime = DateTime.UtcNow;  // we keep the last updated time locally to not constantly requesting the remote time


                // there's some delta between the remote time and local time. we calculate it here and use it when we want remote now.
                System.DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc); //EPOCH
                System.TimeSpan cur_spTime = RemoteLastUpdatedLocalTime.ToUniversalTime() - epochStart;
                // Example: server time 1000 s and local time 995.7 s give a floor of 995 and a
                // delta of 5 s.
                RemoteLocalTimeDelta = RemoteLastUpdatedTime - System.Math.Floor(cur_spTime.TotalSeconds);
                UnityEngine.Debug.Log(">>>>>>>>>>>>TimerManager.UpdateRemoteTime.Success>>>>>>> RemoteLastUpdatedTime:" + RemoteLastUpdatedTime + " -- RemoteLocalTimeDelta:" + RemoteLocalTimeDelta + " -- Calculated.UtcNow:" + cur_spTime.TotalSeconds + " -- DateTime.UtcNow"+ Facebook.Unity.Utilities.TotalSeconds(DateTime.UtcNow));

                remoteTimerDityFlag = false; // ok, local times are in sync. dont need to query remote times from now on.
            }
        }

        void onGetCurrentServerUTCError(global::BrataRen.Framework.Services.GameBackend.GameBackendServiceException i_ex)
        {
            UnityEngine.Debug.Log("--------------------->>> TimerManager.UpdateRemoteTime.Error " + i_ex);
            remoteTimerDityFlag = true; //let's go back to remote timing (its already dirty)
        }

        public bool IsRemoteTimeDirty()
        {
            return remoteTimerDityFlag;
        }

        public void MarkRemoteTimeDirty()
        {
            remoteTimerDityFlag = true;
        }

        public void MarkRemoteTimeClear()
        {
            remoteTimerDityFlag = false;
        }
            
        public void AddTimer(TimerData i_timerData, bool i_start = false)
        {
            if (i_timerData != null && !string.IsNullOrEmpty(i_timerData.ID))
            {
                // An ID already present is ignored, so adding again never replaces the stored
                // timer's data.
                if (!timerMap.ContainsKey(i_timerData.ID))
                {
                    timerMap[i_timerData.ID] = i_timerData;

                    if (i_start)
                    {
                        // Saving then happens inside StartTimer, which writes only when it
                        // actually changes the status.
                        StartTimer(i_timerData.ID);
                    }
                    else
                    {
                        persistToDisk();
                    }

                }
            }
        }

        public TimerData GetTimer(string i_timerID)
        {
            if (timerMap.ContainsKey(i_timerID))
            {
                TimerData data = timerMap[i_timerID];
                // Refreshes RemainingTime and possibly the EXPIRED status, then returns the stored
                // object itself, so the caller's changes affect the managed timer.
                updateRemaining(data);
                return data;
            }

            // Unknown IDs return null.
            return null;
        }

        public void RemoveTimer(string i_timerID)
        {
            if (timerMap.ContainsKey(i_timerID))
            {
                Debug.Log("Timer removed: " + i_timerID);
                timerMap.Remove(i_timerID);
                persistToDisk();
            }
        }

        private void readFromDisk()
        {
            if (timerMap == null)
            {
                timerMap = new Dictionary<string, TimerData>();
            }

            if (GGServices.GetDB().HasKey("md__timermanager"))
            {
                string json = GGServices.GetDB().GetString("md__timermanager", string.Empty);
                if (!string.IsNullOrEmpty(json))
                {
                    logger.Info("Persisted timer management data restored from disk.");
                    List<TimerData> timerDataList = GGJson.Deserialize<List<TimerData>>(json);
                    for (var i = 0; i < timerDataList.Count; i++)
                    {
                        // A timer already in memory wins over a saved entry with the same ID.
                        if (!timerMap.ContainsKey(timerDataList[i].ID))
                        {
                            timerMap[timerDataList[i].ID] = timerDataList[i];
                        }
                    }
                    timerDataList.Clear();
                    timerDataList = null;
                }
            }
        }

        private void persistToDisk()
        {
			if (timerMap != null)
            {
				if (timerMap.Count > 0)
                {
					List<TimerData> timerDataList = new List<TimerData>();
					foreach(KeyValuePair<string, TimerData> entry in timerMap)
                    {
                        timerDataList.Add(entry.Value);
                    }
                    string json = GGJson.Serialize(timerDataList);
                    GGServices.GetDB().SetString("md__timermanager", json, true);
                }
                else
                {
                    // An empty string, not an empty list, is stored when no timers remain;
                    // readFromDisk treats it as nothing saved.
                    GGServices.GetDB().SetString("md__timermanager", string.Empty, true);
                }
            }
        }

        public List<string> GetTimerIDList()
        {
            // Returns null, not an empty list, when there are no timers.
            List<string> timerIDs = null;

            if (timerMap != null)
            {
                if (timerMap.Count > 0)
                {
                    timerIDs = new List<string>();
                    foreach(KeyValuePair<string, TimerData> entry in timerMap)
                    {
                        timerIDs.Add(entry.Key);
                    }
                }
            }

            return timerIDs;
        }

        public bool AddListener(string i_timerID, Action<string, double, double, EnumTimerStatus> i_listenerFunction)
        {
            bool status = false;

            if (!string.IsNullOrEmpty(i_timerID) && i_listenerFunction != null)
            {
                if (timerMap.ContainsKey(i_timerID))
                {
                    // Only STARTED timers accept listeners, so a timer must be started first;
                    // otherwise false is returned and nothing is registered. One ID may get
                    // several listeners.
                    if (timerMap[i_timerID].Status == EnumTimerStatus.STARTED)
                    {
                        timerListenerList.Add(new TimerListener(i_timerID, i_listenerFunction));

                        // We calculate the remaining time upon adding a listener
                        timerMap[i_timerID].RemainingTime = (long)
                        (timerMap[i_timerID].ActivationTime.Add(new TimeSpan(0, 0, (int)timerMap[i_timerID].Duration)) - DateTime.UtcNow).TotalSeconds;

                        // Starts the shared tick coroutine if none is running. Example for the
                        // value above: a timer activated 100 s ago with Duration 300 gets 200. An
                        // overdue timer gets a negative value, which the tick loop turns into
                        // expiry on its next pass.
                        StartTimeTracking();

                        status = true;
                    }
                }
            }

            return status;
        }

        public void RemoveAllListeners()
        {
            // Iterating backwards so it won't break when we remove an item from the list
            for (int i = timerListenerList.Count - 1; i >= 0; --i)
            {
                timerListenerList.RemoveAt(i);
            }
        }

        public void RemoveListener(string i_timerID)
        {
            // Iterating backwards so it won't break when we remove an item from the list
            for (int i = timerListenerList.Count - 1; i >= 0; --i)
            {
                // Removes every listener registered for the ID, not just the first.
                if (timerListenerList[i].TimerID.Equals(i_timerID))
                {
                    timerListenerList.RemoveAt(i);
                }
            }
        }

        public bool HasListener(string i_timerID)
        {
            for (int i = timerListenerList.Count - 1; i >= 0; --i)
            {
                if (timerListenerList[i].TimerID.Equals(i_timerID))
                {
                    return true;
                }
            }

            return false;
        }

        private void StartTimeTracking()
        {
			int everySecond = 1;

            // Ensure there is one timer tracking coroutine running
            if (timerCoroutine == null)
            {
				// The lambda runs after each one-second tick. It reports each listened timer's
				// current state, or, once the listener list is empty, kills this coroutine and
				// clears the field so a later AddListener starts a fresh one.
				timerCoroutine = SceneAttachment.AttachCoroutine(UnscaledUpdateLoop(() =>
				{
					if (timerListenerList.Count > 0)
					{
						TimerData timerData = null;
						for (int i = 0; i < timerListenerList.Count; ++i)
						{
							// Indexes timerMap directly, so each listened ID must still exist
							// here; the loop that runs before update() drops listeners whose timer
							// is gone.
							timerData = timerMap[timerListenerList[i].TimerID];
							timerListenerList[i].Callback(timerData.ID, timerData.Duration, timerData.RemainingTime, timerData.Status);
						}
					}
					else
					{
						SceneAttachment.KillCoroutine(timerCoroutine);
						timerCoroutine = null;
					}

				}, everySecond));
            }
        }

		private IEnumerator UnscaledUpdateLoop(Action update, int everySecond)
		{
			float timeElapsed = 0.0f;
			while (true)
			{
				// Time builds up across frames and a tick fires once it passes one second.
				// Subtracting one second afterwards keeps the remainder, so 1.008 s becomes 0.008
				// s and ticks don't drift with frame length.
				if (timeElapsed > everySecond)
				{
					TimerData timerData = null;
					for (int i = 0; i < timerListenerList.Count; ++i)
					{
						if (timerMap.ContainsKey(timerListenerList[i].TimerID))
						{
							timerData = timerMap[timerListenerList[i].TimerID];

							// Counts down by one per tick instead of recomputing from the clock;
							// the value is recomputed from ActivationTime only in AddListener and
							// GetTimer.
							if (timerData.RemainingTime >= 1)
							{
								timerData.RemainingTime --;
							}
							else if (timerData.RemainingTime < 1)
							{
								// On reaching zero the timer is marked EXPIRED and saved, its
								// listener gets one final callback, and all listeners for that ID
								// are removed.
								timerData.RemainingTime = 0;
								timerData.Status = EnumTimerStatus.EXPIRED;
								persistToDisk();
								timerListenerList[i].Callback(timerData.ID, timerData.Duration, timerData.RemainingTime, timerData.Status);
								RemoveListener(timerData.ID);
							}
						}
						else
						{
							// Listeners whose timer was removed from the map are dropped.
							RemoveListener(timerListenerList[i].TimerID);
						}
					}

					timeElapsed = timeElapsed - everySecond;

					update();
				}

				// Unscaled time keeps timers running at real speed when Time.timeScale changes.
				timeElapsed = timeElapsed + UnityEngine.Time.unscaledDeltaTime;
				yield return null;
			}
		}
        public void StartTimer(string i_timerID)
        {
            if (!string.IsNullOrEmpty(i_timerID))
            {
                if (timerMap.ContainsKey(i_timerID))
                {
                    // Starting an already started or expired timer does nothing: ActivationTime is
                    // not reset and nothing is saved.
                    if (timerMap[i_timerID].Status != EnumTimerStatus.EXPIRED && timerMap[i_timerID].Status != EnumTimerStatus.STARTED)
                    {
                        timerMap[i_timerID].ActivationTime = DateTime.UtcNow;
                        timerMap[i_timerID].Status = EnumTimerStatus.STARTED;

                        persistToDisk();
                    }
                }
            }
        }

        public void StopTimer(string i_timerID)
        {
            if (!string.IsNullOrEmpty(i_timerID))
            {
                if (timerMap.ContainsKey(i_timerID))
                {
                    // Listeners are removed first so the tick loop stops reporting this ID;
                    // RemoveTimer then deletes the timer and saves.
                    RemoveListener(i_timerID);
                    RemoveTimer(i_timerID);
                }
            }
        }

        private void updateRemaining(TimerData i_timerData)
        {
            // Timers with RemoteSyncFlag set are returned unchanged here.
            if (!i_timerData.RemoteSyncFlag)
            {
                i_timerData.RemainingTime =
                    (long)(i_timerData.ActivationTime.Add(new TimeSpan(0, 0, (int)i_timerData.Duration)) - DateTime.UtcNow).TotalSeconds;

                // Overdue timers are clamped to zero and flagged EXPIRED in memory only; this path
                // does not save.
                if (i_timerData.RemainingTime <= 0)
                {
                    Debug.Log("timer expired");
                    i_timerData.RemainingTime = 0;
                    i_timerData.Status = EnumTimerStatus.EXPIRED;
                }
            }
        }
	}
}
