/*
 * Implements IAdvertising without any ad network. Every availability query reports ready, and
 * show, hide and prepare calls only log and fire the matching events immediately with null event
 * data. Each AdEvent has a persistent listener list and a one-time queue. These exist only after
 * Start calls ResetListeners, so AddListener or any show call made before Start fails on null
 * dictionaries.
 */
using BrataRen.Framework.Services.Analytics;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
    public class DummyAdAdapter : IHasOPDependency<IAnalyticsService>, IAdvertising
    {
        /// <summary>
        /// ResetListeners fills both dictionaries with an entry for every AdEvent value, so the
        /// indexers in AddListener and FireListeners always find a key.
        /// </summary>
        Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>> _listeners;
        Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>> _oneTimeListeners;
        readonly string _prefix = "[DummyAdAdapter] ";

        public DummyAdAdapter()
        {

        }

        private void Log(IComparable<string> toPrint)
        {
            Debug.Log(_prefix + toPrint);
        }

        public void Awake() {}

        public void Start()
        {
            this.ResetListeners();
        }

        public void Destroy() {}

        void OnAdSettingChange() {}


        public void EnableRewardedVideo()
        {
            Log("Enabling rewarded video!");
        }

        public void PrepareRewardedVideo(string infoId)
        {
            // Unlike PrepareInterstitial, this fires no loaded event.
            Log("Preparing rewarded video!");
        }

        public bool CanShowRewardedVideo(string infoId)
        {
            return true;
        }

        /// <summary>
        /// The events fire in the order shown, dismissed, then reward received, all with null data.
        /// Listeners must therefore accept a null eventData.
        /// </summary>
        public void ShowRewardedVideo(string infoId, bool reloadAfterDismiss = false)
        {
            Log("Showing rewarded video!");
            FireListeners(AdEvent.REWARDED_SHOWN, null);
            FireListeners(AdEvent.REWARDED_DISMISSED, null);
            FireListeners(AdEvent.REWARDED_REWARD_RECEIVED, null);
        }

        public bool IsRewardedVideoLoaded(string infoId)
        {
            return true;
        }

        public bool IsRewardedVideoLoading(string infoId)
        {
            return false;
        }


        public void ShowBanner()
        {
            Log("Showing banner");
            FireListeners(AdEvent.BANNER_SHOWN, null);
        }

        public void HideBanner()
        {
            Log("Hiding banner");
            FireListeners(AdEvent.BANNER_DISMISSED, null);
        }

        /// <summary>
        /// This reports true even after HideBanner.
        /// </summary>
        public bool IsBannerShown()
        {
            return true;
        }

        public void SetBannerPosition(BannerPosition bannerPosition)
        {
            Log("Banner position is set to: " + bannerPosition);
        }


        public bool CanShowInterstitial(string infoId)
        {
            return true;
        }

        public void ShowInterstitial(string infoId, bool reloadAfterDismiss = false)
        {
            Log("Showing interstitial of type: " + infoId);
            FireListeners(AdEvent.INTERSTITIAL_SHOWN, null);
            FireListeners(AdEvent.INTERSTITIAL_DISMISSED, null);
        }

        /// <summary>
        /// The loaded event fires right away, inside this call.
        /// </summary>
        public void PrepareInterstitial(string infoId)
        {
            Log("Preparing interstitial of type: " + infoId);
            FireListeners(AdEvent.INTERSTITIAL_LOADED, null);
        }

        public bool IsInterstitialLoaded(string infoId)
        {
            return true;
        }

        public bool IsInterstitialLoading(string infoId)
        {
            return false;
        }
        
        /// <summary>
        /// Replaces both dictionaries, which drops every listener registered so far.
        /// </summary>
        public void ResetListeners()
        {
            _listeners = new Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>>();
            _oneTimeListeners = new Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>>();

            foreach (AdEvent adEventType in Enum.GetValues(typeof(AdEvent)))
            {
                _listeners[adEventType] = new List<Action<AdEvent, AdEventData>>();
                _oneTimeListeners[adEventType] = new Queue<Action<AdEvent, AdEventData>>();
            }
        }

        /// <summary>
        /// A single-fire callback goes into the queue and is removed when it runs. Other callbacks
        /// stay until RemoveListener is called.
        /// </summary>
        public void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false)
        {
            if (singleFire)
            {
                _oneTimeListeners[eventType].Enqueue(callBack);
                return;
            }

            _listeners[eventType].Add(callBack);
        }

        public void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack)
        {
            // This removes only from the persistent list. A queued single-fire callback cannot be
            // removed this way.
            _listeners[eventType].Remove(callBack);
        }

        private void FireListeners(AdEvent eventType, AdEventData eventData)
        {
            // One-time callbacks run before persistent ones. Because the loop runs until the queue
            // is empty, a one-time callback that enqueues another one for the same event has it
            // run during this same firing.
            while (_oneTimeListeners[eventType].Count > 0)
            {
                Action<AdEvent, AdEventData> cb = _oneTimeListeners[eventType].Dequeue();
                cb(eventType, eventData);
            }

            // Iterating over a snapshot lets callbacks add or remove listeners without breaking
            // the loop. Those changes take effect on the next firing.
            foreach(var cb in _listeners[eventType].ToArray())
            {
                cb(eventType, eventData);
            }
        }

        /// <summary>
        /// The provider is ignored and only a log line is written.
        /// </summary>
        public void RegisterProvider(IAnalyticsService provider) { Debug.Log("[DummyAdAdapter] Analytics disabled for editor!"); }
    }
}
