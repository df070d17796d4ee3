/*
 * Holds ad unit configuration in two AdUnitIDStoreStack instances. One is the main list supplied
 * by the app; the other is a test list that exists only while test mode is on. A lookup by infoId
 * searches the main list first. A tablet banner falls back to the mobile entry when the screen is
 * too narrow. In test mode, any unit found is swapped for the test unit of the same ad type.
 * Subclasses supply the tablet diagonal threshold. The factory always returns the Android backend,
 * and TestAdConfig builds the default test list.
 */
using System.Collections.Generic;

using UnityEngine;

namespace BrataRen.Framework.Services.Advertising
{
    public abstract class AdUnitIDStoreBackendAbstract
    {
        /// <summary>
        /// This stays true until AdUnitIDStore reports the screen width, so banner fallback is off
        /// until then.
        /// </summary>
        protected bool screenHasEnoughSpaceToShowBanner = true;
        protected AdUnitIDStoreStack adUnitIdStack;
        /// <summary>
        /// This is null whenever test mode is off. Code reads it only after checking testMode, or
        /// after checking it for null.
        /// </summary>
        protected AdUnitIDStoreStack testAdUnitIdStack;
        protected bool testMode;

        /// <summary>
        /// The testMode field starts false, so passing true builds the test stack here, while
        /// passing false leaves it null. DebugLog inside SetTestMode already uses the derived
        /// class's TAG, because C# dispatches virtual members even during base construction.
        /// </summary>
        public AdUnitIDStoreBackendAbstract(bool testMode = false)
        {
            adUnitIdStack = new AdUnitIDStoreStack();
            SetTestMode(testMode);
        }

        protected virtual string TAG
        {
            get
            {
                return "[AdUnitIDStoreBackendAbstract]";
            }
        }

        /// <summary>
        /// This acts only on a real change. Turning test mode on rebuilds the test stack from the
        /// defaults. Turning it off discards the stack, so a custom test list does not survive an
        /// off/on cycle.
        /// </summary>
        public void SetTestMode(bool value)
        {
            if (testMode != value)
            {
                testMode = value;
                DebugLog("Test Mode Value Has Changed: " + value);

                if (value)
                {
                    testAdUnitIdStack = new AdUnitIDStoreStack();
                    SetAdUnitIdConfigWithIntoStack(TestAdConfig.IDs, testAdUnitIdStack);
                }
                else
                {
                    testAdUnitIdStack = null;
                }
            }
        }

        public bool GetTestMode()
        {
            return testMode;
        }

        /// <summary>
        /// Turning test mode on first guarantees the test stack exists. The default entries are
        /// then cleared, so only the custom list remains.
        /// </summary>
        public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
        {
            if (!testMode)
            {
                SetTestMode(true);
            }

            DebugLog("Setting custom test mode id list.");
            testAdUnitIdStack.Clear();
            SetAdUnitIdConfigWithIntoStack(testModeIdList, testAdUnitIdStack);
        }

        /// <summary>
        /// When test mode was off, turning it on already loads the defaults. That is why the
        /// explicit reload happens only when test mode was already on.
        /// </summary>
        public void RestoreTestModeIdList()
        {
            if (!testMode)
            {
                SetTestMode(true);
            }
            else
            {
                DebugLog("Restoring actual test mode id list.");
                testAdUnitIdStack.Clear();
                SetAdUnitIdConfigWithIntoStack(TestAdConfig.IDs, testAdUnitIdStack);
            }
        }

        public virtual void SetScreenHasEnoughSpaceToShowBanner(bool value)
        {
            if (screenHasEnoughSpaceToShowBanner != value)
            {
                screenHasEnoughSpaceToShowBanner = value;
                DebugLog("Screen Has Enough Space To Show Banner Value Has Changed: " + value);
            }
        }

        public void SetAdUnitIdConfig(List<AdUnitInfo> adUnitInfoList)
        {
            SetAdUnitIdConfigWithIntoStack(adUnitInfoList, adUnitIdStack);
        }

        /// <summary>
        /// The lookup runs in order: main list, then tablet banner fallback, then test list for
        /// unknown infoIds in test mode, then test substitution. foundMatch is true only for a
        /// main-list hit. A main entry with an empty ad unit id yields null and skips the test
        /// swap.
        /// </summary>
        public virtual AdUnitInfo GetAdUnitIdInfo(AdDeviceType deviceType, string infoId, ref bool foundMatch)
        {
            foundMatch = false;
            AdUnitInfo info = adUnitIdStack.GetAdUnitInfo(deviceType, infoId);
            if (info != null)
            {
                foundMatch = true;

                if (string.IsNullOrEmpty(info.adUnitId))
                {
                    info = null;
                }
                else
                {
                    // Fall back to mobile banner ad if there's not enough space on tablet
                    if (info.adType == AdType.BANNER && deviceType == AdDeviceType.TABLET && !screenHasEnoughSpaceToShowBanner)
                    {
                        // deviceType is reassigned so that the test substitution below also picks
                        // the mobile test banner.
                        deviceType = AdDeviceType.MOBILE;
                        info = adUnitIdStack.GetAdUnitInfo(AdDeviceType.MOBILE, infoId);
                        DebugLog("[Fallback] Replacing Tablet Unit ID with Mobile Unit ID, because we don't have enough space to show banner. Replaced AdUnitID: " + (info == null ? null : info.adUnitId));
                    }
                }
            }
            else if (testMode)
            {
                // In test mode this lets callers look up the TestAdConfig keys, such as
                // "TEST_BANNER", directly.
                info = testAdUnitIdStack.GetAdUnitInfo(deviceType, infoId);
            }

            // Example: in test mode, a tablet interstitial found in the main list maps to
            // TEST_INTERSTITIAL. The returned info then comes from the tablet entry of the test
            // stack. If that entry is missing, the result is null.
            if (info != null && testMode)
            {
                string testInfoId = null;

                switch (info.adType)
                {
                    case AdType.BANNER:
                        testInfoId = TestAdConfig.BANNER;
                        break;
                    case AdType.INTERSTITIAL:
                        testInfoId = TestAdConfig.INTERSTITIAL;
                        break;
                    case AdType.REWARDED_VIDEO:
                        testInfoId = TestAdConfig.REWARDED_VID;
                        break;
                    default:
                        break;
                }
    
                // If we don't recognize the type, there's no point to replace it with the test ID.
                if (testInfoId == null)
                {
                    info = null;
                }
                else
                {
                    string oldAdUnitId = info.adUnitId;
                    info = testAdUnitIdStack.GetAdUnitInfo(deviceType, testInfoId);
                    string newAdUnitId = info == null ? null : info.adUnitId;
                    DebugLog("[TestMode] We are replacing current ad unit " + infoId + " (" + oldAdUnitId + ") with " + testInfoId + " (" + newAdUnitId + ")");
                }
            }

            return info;
        }

        /// <summary>
        /// Searches the main list first and the test list second, so a main entry wins when both
        /// contain the same ad unit id.
        /// </summary>
        public virtual AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
        {
            AdUnitInfo info = adUnitIdStack.GetAdUnitInfoByAdUnitId(adUnitId);
            if (info == null && testAdUnitIdStack != null)
            {
                info = testAdUnitIdStack.GetAdUnitInfoByAdUnitId(adUnitId);
            }

            return info;
        }

        /// <summary>
        /// The ids come from GetAllAdInfo, so in test mode they are the test ids. Entries with an
        /// empty ad unit id are already excluded there.
        /// </summary>
        public virtual string[] GetAllAdUnitIds(AdDeviceType deviceType, AdType adTypeFilter = AdType.UNKOWN)
        {
            List<string> result = new List<string>();
            AdUnitInfo[] list = GetAllAdInfo(deviceType);
            for (int i = 0, c = list.Length; i < c; i++)
            {
                if (adTypeFilter == AdType.UNKOWN || adTypeFilter == list[i].adType)
                {
                    result.Add(list[i].adUnitId);
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// In test mode only the test list is listed and the main list is ignored entirely.
        /// </summary>
        public virtual AdUnitInfo[] GetAllAdInfo(AdDeviceType deviceType)
        {
            List<AdUnitInfo> result = new List<AdUnitInfo>();
            List<AdUnitInfo> mainList;
            if (!testMode)
            {
                mainList = adUnitIdStack.GetAllAdUnitInfo();
            }
            else
            {
                mainList = testAdUnitIdStack.GetAllAdUnitInfo();
            }

            int mainListLength = mainList.Count;
            AdUnitInfo adUnitInfo;
            // This flag is true only for a tablet whose screen is too narrow for tablet banners.
            bool hasNotEnoughSpaceForTabletBanners = deviceType == AdDeviceType.TABLET && !screenHasEnoughSpaceToShowBanner;

            for (int i = 0; i < mainListLength; i++)
            {
                adUnitInfo = mainList[i];

                // Check device type
                if (!(adUnitInfo.deviceType == deviceType && !string.IsNullOrEmpty(adUnitInfo.adUnitId)))
                {
                    continue;
                }

                // Check if we don't have enough space for the tablet banner
                if (hasNotEnoughSpaceForTabletBanners && adUnitInfo.adType == AdType.BANNER)
                {
                    continue;
                }

                result.Add(adUnitInfo);
            }

            // Append tablets with mobile sized banners
            if (hasNotEnoughSpaceForTabletBanners)
            {
                for (int i = 0; i < mainListLength; i++)
            {
                    adUnitInfo = mainList[i];

                    if (adUnitInfo.deviceType == AdDeviceType.MOBILE && adUnitInfo.adType == AdType.BANNER && !string.IsNullOrEmpty(adUnitInfo.adUnitId))
                    {
                        result.Add(adUnitInfo);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Entries are added one at a time. A duplicate device type and infoId pair throws partway
        /// through, and the entries already added remain in the stack.
        /// </summary>
        private void SetAdUnitIdConfigWithIntoStack(List<AdUnitInfo> adUnitInfoList, AdUnitIDStoreStack stack)
        {
            for (int i = 0, length = adUnitInfoList.Count; i < length; i++)
            {
                stack.Add(adUnitInfoList[i]);
            }
        }

        protected void DebugLog(string text)
        {
            Debug.Log(TAG + " " + text);
        }

        /// <summary>
        /// Returns the diagonal size in inches above which AdUnitIDStore treats the device as a
        /// tablet.
        /// </summary>
        public abstract float GetTabletDiagonalInchesLimitRatio();
    }

    public class AdUnitIDStoreBackendAndroid : AdUnitIDStoreBackendAbstract
    {
        private const float tabletDiagonalInchesLimit = 6.0f;

        public AdUnitIDStoreBackendAndroid(bool testMode = false) : base(testMode) { }

        protected override string TAG
        {
            get
            {
                return "[AdUnitIDStoreBackendAndroid]";
            }
        }

        public override float GetTabletDiagonalInchesLimitRatio()
        {
            return tabletDiagonalInchesLimit;
        }
    }

    public static class AdUnitIDStoreBackendFactory
    {
        /// <summary>
        /// Returns the Android backend on every platform.
        /// </summary>
        public static AdUnitIDStoreBackendAbstract Create(bool testMode = false)
        {
            return new AdUnitIDStoreBackendAndroid(testMode);
        }
    }

    public static class TestAdConfig
    {
        public static readonly string BANNER = "TEST_BANNER";
        public static readonly string INTERSTITIAL = "TEST_INTERSTITIAL";
        public static readonly string REWARDED_VID = "TEST_REWARDED_VID";

        /// <summary>
        /// Each read builds new AdUnitInfo objects, so changes to one list never affect later
        /// calls. The infoIds are the TestAdConfig constants that GetAdUnitIdInfo substitutes in
        /// test mode.
        /// </summary>
        public static List<AdUnitInfo> IDs
        {
            get
            {
                return new List<AdUnitInfo>()
                {    
                    // Mobile
                    new AdUnitInfo(AdDeviceType.MOBILE, TestAdConfig.BANNER, "YOUR_MOBILE_BANNER_TEST_AD_UNIT_ID", AdType.BANNER),
                    new AdUnitInfo(AdDeviceType.MOBILE, TestAdConfig.INTERSTITIAL, "YOUR_MOBILE_INTERSTITIAL_TEST_AD_UNIT_ID", AdType.INTERSTITIAL),
                    new AdUnitInfo(AdDeviceType.MOBILE, TestAdConfig.REWARDED_VID, "YOUR_MOBILE_REWARDED_VIDEO_TEST_AD_UNIT_ID", AdType.REWARDED_VIDEO),

                    // Tablet
                    new AdUnitInfo(AdDeviceType.TABLET, TestAdConfig.BANNER, "YOUR_TABLET_BANNER_TEST_AD_UNIT_ID", AdType.BANNER),
                    new AdUnitInfo(AdDeviceType.TABLET, TestAdConfig.INTERSTITIAL, "YOUR_TABLET_INTERSTITIAL_TEST_AD_UNIT_ID", AdType.INTERSTITIAL),
                    new AdUnitInfo(AdDeviceType.TABLET, TestAdConfig.REWARDED_VID, "YOUR_TABLET_REWARDED_VIDEO_TEST_AD_UNIT_ID", AdType.REWARDED_VIDEO)
                };
            }
        }
    }

}
