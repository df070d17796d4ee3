/*
 * Wraps the MoPub plugin behind the IAdvertising interface: it tracks banner, interstitial and
 * rewarded video state per ad unit and passes plugin callbacks on to subscribed listeners. The
 * constructor stores configuration, Awake builds the state dictionaries, hooks the static
 * MoPubManager events and creates the listener tables, and Start loads plugins and sends preload
 * requests, so they must run in that order. Public calls accept an id that is resolved through
 * AdUnitIDStore to the stored info id, and that info id keys every loaded and loading dictionary.
 * Plugin callbacks arrive keyed by ad unit id and are mapped back to the info. Each callback then
 * updates those flags, records analytics through AdUtility and fires listeners, while banner
 * commands go through a queue that pauses while a banner creation waits for its load or fail
 * callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrataRen.Framework.Logger;
using BrataRen.Framework.SceneAttach;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;

namespace BrataRen.Framework.Services.Advertising
{
    /// <summary>
    /// Implements IHasOPDependency&lt;IAnalyticsService&gt; by handing the analytics provider to
    /// AdUtility, which records the impression, click, expire and failed-to-play events raised
    /// below.
    /// </summary>
    public class MoPubAdapter : IHasOPDependency<IAnalyticsService>, IAdvertising
    {
        /// <summary>
        /// Records ad events to the registered analytics providers; it is created in the
        /// constructor, so RegisterProvider and SetExtraAnalyticParameters can be called before
        /// Awake.
        /// </summary>
        private AdUtility _adUtility;
        /// <summary>
        /// Maps between info ids and ad unit ids and owns the test-mode switch, so every lookup in
        /// this class depends on its current test-mode setting.
        /// </summary>
        private AdUnitIDStore _adUnitIdStore;

        // Banner variables
        private bool _adsEnabled = true;
        /// <summary>
        /// Set when a show command runs and cleared when a hide command runs, before the plugin
        /// call; BannerReady reads it to decide whether a freshly loaded banner should be hidden
        /// again.
        /// </summary>
        private bool _bannerVisible = false;

        // Interstitial dictionaries
        private Dictionary<string, bool> _interstitialLoaded;

        // Rewarded Videos dictionaries
        private Dictionary<string, bool> _rewardedVideoLoaded;

        /// <summary>
        /// True from the moment a load request is sent until the plugin reports the interstitial
        /// loaded or failed; PrepareInterstitial checks it to avoid duplicate requests for the same
        /// info id.
        /// </summary>
        private Dictionary<string, bool> _interstitialLoading;
        /// <summary>
        /// Same role as the interstitial loading flags: set by PrepareRewardedVideo and cleared by
        /// the ready, failed and failed-to-play callbacks, but not by the closed callback.
        /// </summary>
        private Dictionary<string, bool> _rewardedVideoLoading;

        // State Variables
        private bool _bannerExists;
        /// <summary>
        /// Held from the moment CreateMoPubBanner asks the plugin for a banner until BannerReady or
        /// BannerFailed arrives; while held, DequeueBannerOperation leaves queued commands waiting.
        /// </summary>
        private bool _bannerLock;
        /// <summary>
        /// Pending banner commands in call order. For example, ShowBanner followed at once by
        /// HideBanner queues create, show, hide; create takes the lock, so show and hide run only
        /// after the load callback.
        /// </summary>
        private Queue<Action> _bannerCommandQueue;

        private MoPubManager manager;

        /// <summary>
        /// Left null when the constructor gets no array; Start checks for null before iterating.
        /// </summary>
        private string[] _interstitialsToPreload;
        private bool _rewardedVideosEnabled;
        private string[] _rewardedVideosToPreload;

        /// <summary>
        /// A single flag shared by every rewarded unit, so the reload choice of the most recent
        /// ShowRewardedVideo call applies to whichever rewarded video closes next.
        /// </summary>
        private bool _loadRewardedVideoOnDismissed;
        /// <summary>
        /// A single flag shared by every interstitial unit; it is consumed either by
        /// InterstitialDismissed or by ResetInterstitial, whichever runs first.
        /// </summary>
        private bool _loadInterstitialOnDismissed;

        /// <summary>
        /// Permanent listeners per event type. ResetListeners pre-fills an entry for every AdEvent
        /// value, so the indexers in AddListener and FireListeners need no key checks after Awake.
        /// </summary>
        private Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>> _listeners;
        /// <summary>
        /// Listeners removed as they are fired; a queue keeps them in the order they were added.
        /// </summary>
        private Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>> _oneTimeListeners;
        /// <summary>
        /// Used only when the banner is created, so changing it through SetBannerPosition does not
        /// move a banner that already exists.
        /// </summary>
        private MoPubAdPosition bannerPosition = MoPubAdPosition.TopCenter;

        private LogWriter _logWriter = GGLogger.GetLogWriter("BrataRen.MoPub.Adapter");

        //
        // PUBLIC INTERFACES
        //

        public MoPubAdapter(
            List<AdUnitInfo> adUnitIds,
            string defaultBannerInfoId,
            bool usingRewardedVideo,
            string[] interstitialsToPreload = null,
            string[] rewardedVideosToPreload = null,
            bool testMode = false,
            List<AdUnitInfo> customTestIdList = null)
        {
            _adUtility = new AdUtility();
            // The store receives testMode first, and the custom test id list below is applied only
            // when testMode is true; otherwise the custom list is ignored.
            _adUnitIdStore = new AdUnitIDStore(adUnitIds, testMode);
            // The default banner id becomes the banner that CreateMoPubBanner, ShowMoPubBanner,
            // HideMoPubBanner and DestroyMoPubBanner look up each time they run.
            ActiveBannerType = defaultBannerInfoId;

            if (interstitialsToPreload != null)
            {
                _interstitialsToPreload = interstitialsToPreload;
            }

            if (rewardedVideosToPreload != null)
            {
                _rewardedVideosToPreload = rewardedVideosToPreload;
            }

            // Only recorded here; the plugin's rewarded video system is not initialized until
            // Start calls EnableRewardedVideo.
            _rewardedVideosEnabled = usingRewardedVideo;

            if (customTestIdList != null && testMode)
            {
                _adUnitIdStore.SetCustomTestModeIdList(customTestIdList);
            }
        }
        /// <summary>
        /// Gates every rewarded operation below; set once by EnableRewardedVideo and never cleared
        /// in this class.
        /// </summary>
        public bool RewardedVideosInitialized { get; private set; }

        public string ActiveBannerType { get; set; }

        /// <summary>
        /// Must run before Start and before any public show, prepare or listener call, because
        /// those index the dictionaries and listener tables created here and would hit null
        /// references otherwise.
        /// </summary>
        public void Awake()
        {
            _bannerCommandQueue = new Queue<Action>();

            _interstitialLoaded = new Dictionary<string, bool>();
            _rewardedVideoLoaded = new Dictionary<string, bool>();
            _interstitialLoading = new Dictionary<string, bool>();
            _rewardedVideoLoading = new Dictionary<string, bool>();

            // The MoPubManager events are reached through the type name, so they are static and
            // hold this adapter until Destroy removes the same handlers.
            SubscribeToMoPubListeners();
            ResetListeners();

            _logWriter.Debug("MoPub Adapter awake!");
        }

        public void Start()
        {
            // Plugins are loaded before any prepare request so that the preload requests below
            // target ad units the plugin already knows.
            LoadMoPubPlugins();

            if (_interstitialsToPreload != null)
            {
                foreach (string key in _interstitialsToPreload)
                {
                    // Each key may be an info id or an ad unit id; unknown keys are logged by
                    // GetAdUnitInfo and skipped.
                    PrepareInterstitial(key);
                }
            }

            if (_rewardedVideosEnabled)
            {
                // Rewarded preloads are sent only when rewarded videos were enabled in the
                // constructor; otherwise the preload list is ignored.
                EnableRewardedVideo();
                if (_rewardedVideosToPreload != null)
                {
                    foreach (string k in _rewardedVideosToPreload)
                    {
                        PrepareRewardedVideo(k);
                    }
                }
            }

            _logWriter.Debug("MoPub Adapter initialized!");
        }

        /// <summary>
        /// Checked by ShowBanner, ShowInterstitial and CanShowInterstitial only; hiding or
        /// destroying banners, rewarded videos and prepare calls ignore it.
        /// </summary>
        public bool AdsEnabled
        {
            get { return _adsEnabled; }
            set { _adsEnabled = value; }
        }

        public bool TestMode
        {
            // Delegates to the store, so switching test mode changes which ad unit ids later
            // lookups resolve to, but it does not reload plugins or clear the loaded and loading
            // flags.
            get { return _adUnitIdStore.GetTestMode(); }
            set { _adUnitIdStore.SetTestMode(value); }
        }

        public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
        {
            _adUnitIdStore.SetCustomTestModeIdList(testModeIdList);
        }

        public void RestoreTestModeIdList()
        {
            _adUnitIdStore.RestoreTestModeIdList();
        }

        /// <summary>
        /// Removes exactly the handlers SubscribeToMoPubListeners added, including BannerClicked
        /// twice, once for the clicked event and once for the expanded event.
        /// </summary>
        public void Destroy()
        {
            // Destroy MoPub subscribed listeners
            MoPubManager.onAdLoadedEvent -= BannerReady;
            MoPubManager.onAdFailedEvent -= BannerFailed;
            MoPubManager.onAdCollapsedEvent -= BannerCollapsed;
            MoPubManager.onAdClickedEvent -= BannerClicked;
            MoPubManager.onAdExpandedEvent -= BannerClicked;

            MoPubManager.onInterstitialLoadedEvent -= InterstitialReady;
            MoPubManager.onInterstitialDismissedEvent -= InterstitialDismissed;
            MoPubManager.onInterstitialFailedEvent -= InterstitialFailed;
            MoPubManager.onInterstitialShownEvent -= InterstitialShown;
            MoPubManager.onInterstitialExpiredEvent -= InterstitialExpired;
            MoPubManager.onInterstitialClickedEvent -= InterstitialClicked;

            MoPubManager.onRewardedVideoFailedToPlayEvent -= OnRewardedVideoFailedToPlay;
            MoPubManager.onRewardedVideoFailedEvent -= OnRewardedVideoFailed;
            MoPubManager.onRewardedVideoLoadedEvent -= OnRewardedVideoReady;
            MoPubManager.onRewardedVideoClosedEvent -= OnRewardedVideoClosed;
            MoPubManager.onRewardedVideoShownEvent -= OnRewardedVideoShown;
            MoPubManager.onRewardedVideoReceivedRewardEvent -= OnRewardedVideoReceivedReward;
            MoPubManager.onRewardedVideoExpiredEvent -= OnRewardedExpired;
        }

        private void SubscribeToMoPubListeners()
        {
            MoPubManager.onAdLoadedEvent += BannerReady;
            MoPubManager.onAdFailedEvent += BannerFailed;
            MoPubManager.onAdCollapsedEvent += BannerCollapsed;
            MoPubManager.onAdClickedEvent += BannerClicked;
            // Expanding a banner is handled as a click, so it is tracked as a click and fires
            // BANNER_CLICKED.
            MoPubManager.onAdExpandedEvent += BannerClicked;

            MoPubManager.onInterstitialLoadedEvent += InterstitialReady;
            MoPubManager.onInterstitialDismissedEvent += InterstitialDismissed;
            MoPubManager.onInterstitialFailedEvent += InterstitialFailed;
            MoPubManager.onInterstitialShownEvent += InterstitialShown;
            MoPubManager.onInterstitialExpiredEvent += InterstitialExpired;
            MoPubManager.onInterstitialClickedEvent += InterstitialClicked;

            MoPubManager.onRewardedVideoFailedToPlayEvent += OnRewardedVideoFailedToPlay;
            MoPubManager.onRewardedVideoFailedEvent += OnRewardedVideoFailed;
            MoPubManager.onRewardedVideoLoadedEvent += OnRewardedVideoReady;
            MoPubManager.onRewardedVideoClosedEvent += OnRewardedVideoClosed;
            MoPubManager.onRewardedVideoShownEvent += OnRewardedVideoShown;
            MoPubManager.onRewardedVideoReceivedRewardEvent += OnRewardedVideoReceivedReward;
            MoPubManager.onRewardedVideoExpiredEvent += OnRewardedExpired;
        }

        private void LoadMoPubPlugins()
        {
            // Load the plugins
            string[] bannerUnits = _adUnitIdStore.GetAllAdUnitIds(AdType.BANNER);
            // Each ad type is loaded only when the store holds at least one unit of that type, so
            // an app with no rewarded units never calls the rewarded plugin loader.
            if (bannerUnits.Length > 0 )
            {
                MoPub.loadBannerPluginsForAdUnits(bannerUnits);
                _logWriter.Debug("Loading Banner Plugins with " + bannerUnits.Length + " ad unit id.");
            }


            string[] interUnits = _adUnitIdStore.GetAllAdUnitIds(AdType.INTERSTITIAL);
            if (interUnits.Length > 0)
            {
                MoPub.loadInterstitialPluginsForAdUnits(interUnits);
                _logWriter.Debug("Loading Interstitial Plugins with " + interUnits.Length + " ad unit id.");
            }

            string[] rewardedUnits = _adUnitIdStore.GetAllAdUnitIds(AdType.REWARDED_VIDEO);
            if (rewardedUnits.Length > 0)
            {
                MoPub.loadRewardedVideoPluginsForAdUnits(rewardedUnits);
                _logWriter.Debug("Loading Rewarded Video Plugins with " + rewardedUnits.Length +" ad unit id.");
            }

            _logWriter.Debug("MoPub Plugins loaded.");
        }

        private AdUnitInfo GetAdUnitInfo(string infoId)
        {
            bool adExists = false;
            // adExists is filled in by the store; the warning below fires only when no info is
            // returned and the flag stays false.
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfo(infoId, ref adExists);
            if (info == null && !adExists)
            {
                _logWriter.Warning("This Info Id (" + infoId + ") is not registered to AdUnitIDStore. Please check your code!");
            }
            // Callers treat a null result as an unknown id and return without touching any state.
            return info;
        }

        //
        // Recieves any infoId or AdUnitName and retruns the absolute one
        // by converting the stored ad unit id to info ids.
        //
        private string GetAbsoluteInfoId(string infoId)
        {
            // Get the ad unit info
            AdUnitInfo info = GetAdUnitInfo(infoId);

            // return the absolute info id
            return info != null ? info.infoId : infoId;
        }

        //
        // Enables Rewarded Ads
        //
        public void EnableRewardedVideo()
        {
            // Calling it again is harmless: after the first call it only logs, so the plugin
            // initializer runs at most once per adapter.
            if (!RewardedVideosInitialized)
            {
                _logWriter.Debug("Rewarded videos enabled!");
                MoPub.initializeRewardedVideo();
                RewardedVideosInitialized = true;
            }
            else
            {
                _logWriter.Debug("Rewarded videos already enabled!");
            }
        }

        //
        // PrepareRewardedAd prepares a rewarded ad to be shown
        public void PrepareRewardedVideo(string infoId)
        {
            // Find ad unit info
            AdUnitInfo info = GetAdUnitInfo(infoId);

            // check if ad unit exists
            if (info == null)
            {
                return;
            }

            // and use its info Id in the ad unit loading
            // gets converted into an absolute if it isn't already
            infoId = info.infoId;

            // When rewarded videos are not initialized, a failure is raised through the same
            // handler the plugin uses, so listeners receive REWARDED_FAILED with an empty network
            // name instead of waiting forever.
            if (!RewardedVideosInitialized)
            {
                _logWriter.Warning("Can't perform rewarded operations when rewarded videos aren't initialized!");
                OnRewardedVideoFailed(new MoPubManager.RewardedVideoData(info.adUnitId, string.Empty, null));
                return;
            }

            // Seeds a missing key so the indexer read on the next line cannot throw for a
            // first-time id.
            if (!_rewardedVideoLoading.ContainsKey(infoId))
                _rewardedVideoLoading[infoId] = false;

            // A second prepare while a request is still pending is skipped; the flag is cleared
            // only by the ready, failed or failed-to-play callbacks.
            if (!_rewardedVideoLoading[infoId])
            {
                _logWriter.Debug("Preparing rewarded video: \'" + infoId + "\'!");

                MoPub.requestRewardedVideo(
                    info.adUnitId,
                    null,
                    null,
                    99999d,
                    99999d,
                    null
                );
                _rewardedVideoLoading[infoId] = true;
            }
            else
            {
                _logWriter.Debug("Already loading rewarded video for ad unit: " + infoId + "! Skipping prepare request...");
            }
        }

        public bool CanShowRewardedVideo(string infoId)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);

            // Asks the plugin directly rather than reading the local loaded flag, so it can differ
            // from IsRewardedVideoLoaded, for example after an expiry the plugin reported before
            // this class cleared its flag.
            return info != null && RewardedVideosInitialized && MoPub.hasRewardedVideo(info.adUnitId);
        }

        public void ShowRewardedVideo(string infoId, bool reloadAfterDismiss = false)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);

            if (info == null)
            {
                return;
            }

            infoId = info.infoId;

            if (!RewardedVideosInitialized)
            {
                _logWriter.Warning("Can't perform rewarded operations when rewarded videos aren't initialized!");
                OnRewardedVideoFailed(new MoPubManager.RewardedVideoData(info.adUnitId, string.Empty, null));
                return;
            }

            // The loaded flag comes from OnRewardedVideoReady and is cleared on close, failure,
            // failed-to-play and expiry, so a video is shown at most once per load.
            if (_rewardedVideoLoaded.ContainsKey(infoId) && _rewardedVideoLoaded[infoId])
            {
                _logWriter.Debug("Showing rewarded video: \'" + infoId + "\'!");
                MoPub.showRewardedVideo(info.adUnitId);
                // Stored after the show call; OnRewardedVideoClosed reads it later to decide
                // whether to request the next video.
                _loadRewardedVideoOnDismissed = reloadAfterDismiss;
            }
            else if (!_rewardedVideoLoaded.ContainsKey(infoId) || !_rewardedVideoLoaded[infoId])
            {
                _logWriter.Warning("[MoPubAdapter] Can't show rewarded of type " + infoId + " as it hasn't been loaded yet, retrying the load...");
                // A show request for an unloaded video turns into a load request, which
                // PrepareRewardedVideo skips if a load is already pending; the caller must call
                // show again after REWARDED_LOADED.
                PrepareRewardedVideo(infoId);
            }
        }

        public bool IsRewardedVideoLoaded(string infoId)
        {
            // Unknown ids fall back to the raw string, which is never a dictionary key set by this
            // class, so the result is false.
            infoId = GetAbsoluteInfoId(infoId);

            return _rewardedVideoLoaded.ContainsKey(infoId) && _rewardedVideoLoaded[infoId];
        }

        public bool IsRewardedVideoLoading(string infoId)
        {
            infoId = GetAbsoluteInfoId(infoId);

            return _rewardedVideoLoading.ContainsKey(infoId) && _rewardedVideoLoading[infoId];
        }

        //
        // PRIVATE METHODS
        //

        private void OnRewardedVideoReady(MoPubManager.RewardedVideoData data)
        {
            // Callbacks carry only the plugin's ad unit id, so the store maps it back to the info
            // whose infoId keys the state dictionaries.
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Rewarded video for unit id: \'"+ info.infoId + "\' loaded and ready!");

            _rewardedVideoLoaded[info.infoId] = true;
            _rewardedVideoLoading[info.infoId] = false;
            // Flags are updated before listeners run, so a listener that calls ShowRewardedVideo
            // from inside this event finds the video loaded.
            FireListeners(AdEvent.REWARDED_LOADED, new AdEventData(info, data.networkName, data.networkData));
        }

        private void OnRewardedVideoFailedToPlay(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _adUtility.TrackAdEvent("failedToPlay", info.infoId, data.networkName, data.networkData);
            _logWriter.Warning("Rewarded video for unit id: '" + info.infoId + "' failed to play!");

            // Both flags are cleared, so the next PrepareRewardedVideo for this id sends a fresh
            // request.
            _rewardedVideoLoaded[info.infoId] = false;
            _rewardedVideoLoading[info.infoId] = false;
            FireListeners(AdEvent.REWARDED_FAILED_TO_PLAY, new AdEventData(info, data.networkName, data.networkData));
        }

        private void OnRewardedVideoFailed(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Rewarded video for unit id: \'"+ info.infoId + "\' failed!");

            _rewardedVideoLoaded[info.infoId] = false;
            _rewardedVideoLoading[info.infoId] = false;
            FireListeners(AdEvent.REWARDED_FAILED, new AdEventData(info, data.networkName, data.networkData));
        }

        private void OnRewardedVideoReceivedReward(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Rewarded video for unit id: \'"+ info.infoId +"\' returned a reward!");
            
            // The reward event carries the currency type and amount from the plugin data; no state
            // flags change here.
            FireListeners(AdEvent.REWARDED_REWARD_RECEIVED, new RewardReceivedEventData(info, data.networkName, data.networkData, data.currencyType, data.amount));
        }

        private void OnRewardedVideoClosed(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Rewarded video for unit id: \'"+ info.infoId +"\' closed!");

            // Only the loaded flag is cleared; the loading flag is left as it was, so a request
            // already pending still blocks a new prepare.
            _rewardedVideoLoaded[info.infoId] = false;
            FireListeners(AdEvent.REWARDED_DISMISSED, new AdEventData(info, data.networkName, data.networkData));

            if (_loadRewardedVideoOnDismissed)
            {
                // we delay this call by a second so that the old ad is properly cleaned up first
                // because if we call load too soon, then some problems happen in MoPub itself
                SceneAttachment.AttachCoroutine(DelayedCall(1f, () =>
                {
                    PrepareRewardedVideo(info.infoId);
                    // The flag is cleared inside the delayed action, so it stays true for the
                    // whole second.
                    _loadRewardedVideoOnDismissed = false;
                }));
            }
        }

        //
        // Delayed Calling Coroutine
        //
        private IEnumerator DelayedCall(float time, Action executeAction)
        {
            yield return new WaitForSeconds(time);

            // Runs on the object that SceneAttachment attaches the coroutine to, after the wait.
            executeAction();
        }

        private void OnRewardedVideoShown(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Rewarded video shown for unit id: '" + info.adUnitId + "'");

            _adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);
            FireListeners(AdEvent.REWARDED_SHOWN, new AdEventData(info, data.networkName, data.networkData));
        }

        private void OnRewardedExpired(MoPubManager.RewardedVideoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _adUtility.TrackAdEvent("expire", info.infoId, data.networkName, data.networkData);
            _logWriter.Debug(("Rewarded of type: " + info.infoId + " expired!"));
            // The loaded flag is cleared before the reload request so the expired video can't be
            // shown while the replacement loads.
            _rewardedVideoLoaded[info.infoId] = false;
            PrepareRewardedVideo(info.infoId);
            // Fired after the replacement request is sent, with a null error string.
            FireListeners(AdEvent.REWARDED_EXPIRED, new AdErrorEventData(info, data.networkName, data.networkData, null));
        }
        //
        // BANNER METHODS
        //

        //
        // Shows the required banner
        //
        public void ShowBanner()
        {
            // When ads are disabled, nothing is queued at all, while HideBanner and DestroyBanner
            // still run.
            if (!_adsEnabled) return;

            // Create the banner in case it isn't
            _bannerCommandQueue.Enqueue(CreateMoPubBanner);
            // Create and show are queued together; create takes the lock only when it actually
            // requests a new banner, so show runs either right away or after the load callback.
            _bannerCommandQueue.Enqueue(ShowMoPubBanner);
            DequeueBannerOperation();
        }

        //
        // Hides the banner
        //
        public void HideBanner()
        {
            // Hide does not take the lock, so it runs at once unless a banner creation is still
            // waiting for its callback.
            _bannerCommandQueue.Enqueue(HideMoPubBanner);
            DequeueBannerOperation();
        }

        //
        // Destroy the banner - frees up memory. Call banner show to fully init banner again
        //
        public void DestroyBanner()
        {
            _bannerCommandQueue.Enqueue(HideMoPubBanner);
            // Hide comes first so the visibility flag is false before the banner is destroyed; a
            // later ShowBanner creates a new banner because this clears _bannerExists.
            _bannerCommandQueue.Enqueue(DestroyMoPubBanner);
            DequeueBannerOperation();
        }

        public bool IsBannerShown()
        {
            return _bannerVisible;
        }

        /// <summary>
        /// Maps the framework position to the plugin position; any value not listed falls back to
        /// TopLeft, not to the TopCenter the field starts with.
        /// </summary>
        public void SetBannerPosition(BannerPosition bannerPosition)
        {
            switch(bannerPosition)
            {
                case BannerPosition.TopLeft:
                    this.bannerPosition = MoPubAdPosition.TopLeft;
                    break;
                case BannerPosition.TopCenter:
                    this.bannerPosition = MoPubAdPosition.TopCenter;
                    break;
                case BannerPosition.TopRight:
                    this.bannerPosition = MoPubAdPosition.TopRight;
                    break;
                case BannerPosition.Centered:
                    this.bannerPosition = MoPubAdPosition.Centered;
                    break;
                case BannerPosition.BottomLeft:
                    this.bannerPosition = MoPubAdPosition.BottomLeft;
                    break;
                case BannerPosition.BottomCenter:
                    this.bannerPosition = MoPubAdPosition.BottomCenter;
                    break;
                case BannerPosition.BottomRight:
                    this.bannerPosition = MoPubAdPosition.BottomRight;
                    break;
                default:
                    this.bannerPosition = MoPubAdPosition.TopLeft;
                    break;
            }
        }

        //
        // Dequeue operation making sure we're not trying to do anything crazy on an async call
        //
        private void DequeueBannerOperation()
        {
            // Each pass runs one command and then recurses, so the queue drains fully unless a
            // command sets the lock. For example, with create, show and hide queued, create locks
            // and the recursion stops with show and hide still waiting.
            if (_bannerCommandQueue != null && _bannerCommandQueue.Count > 0 && !_bannerLock)
            {
                _bannerCommandQueue.Dequeue()();
                DequeueBannerOperation();
            }
        }

        private void CreateMoPubBanner()
        {
            // Returns without taking the lock, so the commands queued after it run straight away.
            if (ActiveBannerType == null)
            {
                _logWriter.Critical("Trying to display a banner without setting the banner type! Please set MoPubAdapter.ActiveBannerType to the banner unit ID you wish to use!");
                return;
            }

            AdUnitInfo info = GetAdUnitInfo(ActiveBannerType);

            // return because adUnit with info doesn't exist in this setup!
            if (info == null)
            {
                return;
            }

            // When a banner already exists no new request is made and no lock is taken, so a
            // repeated ShowBanner just shows the existing banner.
            if (!_bannerExists)
            {

                // create the banner
                MoPub.createBanner(info.adUnitId, bannerPosition);

                _bannerExists = true;
                // The lock is released only by BannerReady or BannerFailed; until one of them
                // arrives, every queued banner command waits.
                _bannerLock = true;
            }
            else
            {
                _logWriter.Warning("Trying to create a banner when one already exists! Ignoring request...");
            }
        }

        //
        // Destroy the banner
        //
        private void DestroyMoPubBanner()
        {
            AdUnitInfo info = GetAdUnitInfo(ActiveBannerType);

            // return because adUnit with info doesn't exist in this setup!
            if (info == null)
            {
                return;
            }

            MoPub.destroyBanner(info.adUnitId);
            // The lock is not touched here; only the load and fail callbacks clear it.
            _bannerExists = false;
        }

        //
        // Shows the banner
        //
        private void ShowMoPubBanner()
        {
            AdUnitInfo info = GetAdUnitInfo(ActiveBannerType);

            // return because adUnit with info doesn't exist in this setup!
            if (info == null)
            {
                return;
            }

            // The flag is set before the plugin call so a load callback that arrives later sees
            // the intended visibility.
            _bannerVisible = true;
            MoPub.showBanner(info.adUnitId, true);
        }

        //
        // Hides a banner that's currently showing
        //
        private void HideMoPubBanner()
        {
            AdUnitInfo info = GetAdUnitInfo(ActiveBannerType);

            // return because adUnit with info doesn't exist in this setup!
            if (info == null)
            {
                return;
            }

            _bannerVisible = false;
            MoPub.showBanner(info.adUnitId, false);
        }

        /// <summary>
        /// Raised for every banner load the plugin reports, not only the first one after creation.
        /// </summary>
        private void BannerReady(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            FireListeners(AdEvent.BANNER_SHOWN, new AdBannerShownEventData(info, data.networkName, data.networkData, data.width, data.height));
            // Releasing the lock and draining the queue before the visibility check lets pending
            // show or hide commands update _bannerVisible first.
            _bannerLock = false;
            DequeueBannerOperation();
            if (!_bannerVisible)
            {
                _logWriter.Warning("Banner tried to be loaded. Banner wanted to be remain hidden by the developer. So gonna hide again.");
                // A banner that loads while the intended state is hidden is hidden again through
                // the queue, and no impression is tracked for it.
                HideBanner();
            }
            else
            {
                // Impressions are tracked only for banners that are meant to be visible at load
                // time.
                _adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);
            }
        }

        private void BannerFailed(MoPubManager.AdInfoData data)
        {
            _logWriter.Warning("Banner failed to load!");

            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            FireListeners(AdEvent.BANNER_FAILED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));
            // A failed load also releases the lock, so queued commands are not stuck;
            // _bannerExists stays true, so later create commands do not ask the plugin for a new
            // banner.
            _bannerLock = false;
            DequeueBannerOperation();
        }

        private void BannerCollapsed(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            FireListeners(AdEvent.BANNER_DISMISSED, new AdEventData(info, data.networkName, data.networkData));
        }

        private void BannerClicked(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _adUtility.TrackAdEvent("click", info.infoId, data.networkName, data.networkData);

            _logWriter.Debug("Banner clicked for unit id: '" + info.infoId + "' with network name: " + data.networkName);
            FireListeners(AdEvent.BANNER_CLICKED, new AdEventData(info, data.networkName, data.networkData));
        }

        //
        // Interstitial Methods
        //
        public bool CanShowInterstitial(string infoId)
        {
            infoId = GetAbsoluteInfoId(infoId);

            // Unlike IsInterstitialLoaded, this also requires ads to be enabled.
            return _adsEnabled && _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId];
        }

        public void ShowInterstitial(string infoId, bool reloadAfterDismiss = false)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);

            if (info == null)
            {
                return;
            }

            // Set infoId to info's version in case it's an ad unit id
            infoId = info.infoId;

            // When ads are disabled but the interstitial is loaded, neither branch matches and the
            // call does nothing.
            if (_adsEnabled && _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId])
            {
                _logWriter.Debug("Showing interstital of type: " + infoId);

                MoPub.showInterstitialAd(info.adUnitId);
                // The reload choice is stored for the next dismissal or ResetInterstitial call,
                // whichever runs first.
                _loadInterstitialOnDismissed = reloadAfterDismiss;
            }
            else if (!_interstitialLoaded.ContainsKey(infoId) || !_interstitialLoaded[infoId])
            {
                _logWriter.Warning("Can't show interstitial of type " + infoId + " as it hasn't been loaded yet, retrying the load...");
                PrepareInterstitial(infoId);
            }
        }

        public void PrepareInterstitial(string infoId)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);

            if (info == null)
            {
                return;
            }


            // Set infoId to info's version in case it's an ad unit id
            infoId = info.infoId;

            // Seeds a missing key so the indexer read below cannot throw for a first-time id.
            if (!_interstitialLoading.ContainsKey(infoId))
                _interstitialLoading[infoId] = false;

            // A pending request blocks another; only InterstitialReady and InterstitialFailed
            // clear this flag.
            if (!_interstitialLoading[infoId])
            {
                _logWriter.Debug("Loading interstitial: " + infoId);
                MoPub.requestInterstitialAd(info.adUnitId, String.Empty);
                _interstitialLoading[infoId] = true;
            }
            else
            {
                _logWriter.Debug("Already loading interstitial for type: " + infoId + ", skipping prepare request...");
            }
        }

        public void ResetInterstitial(string infoId)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);

            if (info == null)
            {
                return;
            }

            infoId = info.infoId;

            // Runs only when no load is pending for this id, so a reset can't throw away the state
            // of a request that is still in flight.
            if (!_interstitialLoading.ContainsKey(infoId) || !_interstitialLoading[infoId])
            {
                _interstitialLoaded[infoId] = false;

                if (_loadInterstitialOnDismissed)
                {
                    PrepareInterstitial(info.infoId);
                    _loadInterstitialOnDismissed = false;
                }
            }
        }

        public bool IsInterstitialLoaded(string infoId)
        {
            infoId = GetAbsoluteInfoId(infoId);

            return _interstitialLoaded.ContainsKey(infoId) && _interstitialLoaded[infoId];
        }

        public bool IsInterstitialLoading(string infoId)
        {
            infoId = GetAbsoluteInfoId(infoId);

            return _interstitialLoading.ContainsKey(infoId) && _interstitialLoading[infoId];
        }

        private void InterstitialFailed(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Warning("Failed to load interstitial of type: " + info.infoId + " error: " + data.errorString);

            // Both flags are cleared, so the next PrepareInterstitial or ShowInterstitial sends a
            // new request.
            _interstitialLoaded[info.infoId] = false;
            _interstitialLoading[info.infoId] = false;
            FireListeners(AdEvent.INTERSTITIAL_FAILED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));
        }

        private void InterstitialShown(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _adUtility.TrackAdEvent("impression", info.infoId, data.networkName, data.networkData);
            FireListeners(AdEvent.INTERSTITIAL_SHOWN, new AdEventData(info, data.networkName, data.networkData));
        }

        private void InterstitialExpired(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Warning("Interstitial of type: " + info.infoId + " expired!");
            // Clearing loaded before the request keeps the expired ad from being shown while its
            // replacement loads.
            _interstitialLoaded[info.infoId] = false;

            PrepareInterstitial(info.infoId);
            FireListeners(AdEvent.INTERSTITIAL_EXPIRED, new AdErrorEventData(info, data.networkName, data.networkData, data.errorString));
        }

        private void InterstitialDismissed(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);
            _logWriter.Debug("Interstitial of type " + info.infoId + " dismissed!");

            // Dismissal uses up the loaded ad; the reload below runs only if the matching show
            // asked for it, and only once because the flag is reset.
            _interstitialLoaded[info.infoId] = false;

            if (_loadInterstitialOnDismissed)
            {
                PrepareInterstitial(info.infoId);
                _loadInterstitialOnDismissed = false;
            }

            // Listeners fire after the reload request, so a listener checking
            // IsInterstitialLoading sees the pending request.
            FireListeners(AdEvent.INTERSTITIAL_DISMISSED, new AdEventData(info, data.networkName, data.networkData));
        }

        private void InterstitialReady(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _logWriter.Debug("Interstitial of type '" + info.infoId + "' loaded and ready!");

            _interstitialLoaded[info.infoId] = true;
            _interstitialLoading[info.infoId] = false;
            FireListeners(AdEvent.INTERSTITIAL_LOADED, new AdEventData(info, data.networkName, data.networkData));
        }

        private void InterstitialClicked(MoPubManager.AdInfoData data)
        {
            AdUnitInfo info = _adUnitIdStore.GetAdUnitInfoByAdUnitId(data.adUnitId);

            _adUtility.TrackAdEvent("click", info.infoId, data.networkName, data.networkData);

            _logWriter.Debug("Interstitial of type " + info.infoId + " clicked!");
            FireListeners(AdEvent.INTERSTITIAL_CLICKED, new AdEventData(info, data.networkName, data.networkData));
        }

        //
        // OBSERVER PATTERN METHODS
        //

        // Remove all event listeners
        public void ResetListeners()
        {
            // Replaces both tables, dropping every permanent and one-time listener, and gives each
            // AdEvent value an empty entry so later lookups by event type never miss.
            _listeners = new Dictionary<AdEvent, List<Action<AdEvent, AdEventData>>>();
            _oneTimeListeners = new Dictionary<AdEvent, Queue<Action<AdEvent, AdEventData>>>();

            foreach (var eventType in Enum.GetValues(typeof(AdEvent)))
            {
                _listeners[(AdEvent)eventType] = new List<Action<AdEvent, AdEventData>>();
                _oneTimeListeners[(AdEvent)eventType] = new Queue<Action<AdEvent, AdEventData>>();
            }
        }

        // Adds a listener to the specified event.
        // If singleFire is true, listener will be disposed after first firing
        public void AddListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack, bool singleFire = false)
        {
            // Duplicates are skipped by delegate equality, so adding the same method twice for one
            // event registers it once in each table.
            if (!singleFire)
            {
                if (!_listeners[eventType].Contains(callBack))
                {
                    _listeners[eventType].Add(callBack);
                }
            }
            else
            {
                if (!_oneTimeListeners[eventType].Contains(callBack))
                {
                    _oneTimeListeners[eventType].Enqueue(callBack);
                }
            }
        }

        // Remove the target listener from target event
        public void RemoveListener(AdEvent eventType, Action<AdEvent, AdEventData> callBack)
        {
            // Only permanent listeners are removed; a listener added with singleFire stays queued
            // until its event fires or ResetListeners runs.
            if (_listeners[eventType].Contains(callBack))
            {
                _listeners[eventType].Remove(callBack);
            }
        }

        // Fire listeners associated with this event
        private void FireListeners(AdEvent eventType, AdEventData eventData)
        {
            _logWriter.Debug("Firing " + eventType + " event!");

            // Fire one time listeners
            while (_oneTimeListeners[eventType].Count > 0)
            {
                _oneTimeListeners[eventType].Dequeue()(eventType, eventData);
            }

            // Fire permanent listeners
            foreach (var callback in _listeners[eventType].ToArray())
            {
                callback(eventType, eventData);
            }
        }

        public void RegisterProvider(IAnalyticsService provider)
        {
            // Analytics providers registered here receive the events that AdUtility.TrackAdEvent
            // records in the callbacks above.
            _adUtility.RegisterProvider(provider);
        }

        public void SetExtraAnalyticParameters(Dictionary<string, string> parameters)
        {
            // Forwarded to AdUtility, which records these parameters alongside the ad events it
            // tracks.
            _adUtility.SetExtraAnalyticParameters(parameters);
        }
    }
}
