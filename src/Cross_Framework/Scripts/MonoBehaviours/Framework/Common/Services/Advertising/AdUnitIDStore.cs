/*
 * Looks up ad unit ids for the current device. The constructor gets a backend from the factory,
 * loads the given configuration list, and measures the screen once. That measurement decides
 * whether the device counts as a tablet, and whether a tablet is wide enough for tablet banners.
 * Lookups by infoId pick TABLET or MOBILE from that flag and pass the request to the backend. The
 * backend handles banner fallback and test-mode substitution. Test-mode methods pass straight
 * through to the backend.
 */
using UnityEngine;
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdUnitIDStore
    {
        private const string TAG = "[AdUnitIDStore]";

        private bool isTablet;

        AdUnitIDStoreBackendAbstract backend;

        /// <summary>
        /// The backend must exist before InitTabletDetection runs, because tablet detection reads
        /// the backend's diagonal limit and sets its banner-space flag. The tablet flag is fixed
        /// for this object's lifetime.
        /// </summary>
        public AdUnitIDStore(List<AdUnitInfo> adUnitIdInfoList, bool testMode = false)
        {
            backend = AdUnitIDStoreBackendFactory.Create(testMode);
            backend.SetAdUnitIdConfig(adUnitIdInfoList);
            InitTabletDetection();
        }

        public void SetTestMode(bool value)
        {
            backend.SetTestMode(value);
        }

        public void SetCustomTestModeIdList(List<AdUnitInfo> testModeIdList)
        {
            backend.SetCustomTestModeIdList(testModeIdList);
        }

        public void RestoreTestModeIdList()
        {
            backend.RestoreTestModeIdList();
        }

        public bool GetTestMode()
        {
            return backend.GetTestMode();
        }

        public string GetAdUnitId(string infoId)
        {
            AdUnitInfo info = GetAdUnitInfo(infoId);
            return (info == null ? null : info.adUnitId);
        }

        /// <summary>
        /// The backend sets foundMatch to true when infoId exists in the main list, even if the
        /// result ends up null. This happens with an empty ad unit id or a failed fallback. When
        /// infoId is null or empty, the backend is not called and foundMatch keeps the caller's
        /// value.
        /// </summary>
        public AdUnitInfo GetAdUnitInfo(string infoId, ref bool foundMatch)
        {
            AdDeviceType deviceType = isTablet ? AdDeviceType.TABLET : AdDeviceType.MOBILE;
            AdUnitInfo info = (string.IsNullOrEmpty(infoId) ? null : backend.GetAdUnitIdInfo(deviceType, infoId, ref foundMatch));
            return (info == null? null : info);
        }

        public AdUnitInfo GetAdUnitInfo(string infoId)
        {
            // The match flag is discarded; callers who need it use the overload that takes
            // foundMatch.
            var temp = false;
            return GetAdUnitInfo(infoId, ref temp);
        }

        public AdUnitInfo GetAdUnitInfoByAdUnitId(string adUnitId)
        {
            return (string.IsNullOrEmpty(adUnitId) ? null : backend.GetAdUnitInfoByAdUnitId(adUnitId));
        }

        /// <summary>
        /// The default AdType.UNKOWN means no ad type filter is applied.
        /// </summary>
        public string[] GetAllAdUnitIds(AdType adTypeFilter = AdType.UNKOWN)
        {
            AdDeviceType deviceType = isTablet ? AdDeviceType.TABLET : AdDeviceType.MOBILE;
            return backend.GetAllAdUnitIds(deviceType, adTypeFilter);
        }

        /// <summary>
        /// The device type is passed in by the caller, so unlike the other lookups this method
        /// ignores the detected tablet flag.
        /// </summary>
        public AdUnitInfo[] GetAllAdInfo(AdDeviceType deviceType)
        {
            return backend.GetAllAdInfo(deviceType);
        }

        /// <summary>
        /// Returns the enum name of the ad type, such as "BANNER", or null when no entry has that
        /// ad unit id.
        /// </summary>
        public string GetStringTypeOfAdUnit(string adUnitId)
        {
            AdUnitInfo info = string.IsNullOrEmpty(adUnitId) ? null : backend.GetAdUnitInfoByAdUnitId(adUnitId);
            if (info == null) {
                DebugLog("Cannot found AdUnitInfo of ad unit id: " + adUnitId);
                return null;
            } else {
                return info.adType.ToString();
            }
        }

        //--------------------------------------------------------------------------------------------------------- Utilities

        private void InitTabletDetection()
        {
            // Worked example with the Android backend's 6-inch limit: a 1080x1920 screen at 420
            // dpi measures 2.57 by 4.57 inches. Its diagonal is about 5.25 inches, so the device
            // counts as mobile. If Screen.dpi is 0, the float divisions yield infinity and the
            // device is treated as a tablet.
            if (GetDeviceDiagonalSizeInInches() > backend.GetTabletDiagonalInchesLimitRatio()) {
                isTablet = true;
                // A tablet gets tablet banners only when its canvas is at least 728 units wide.
                // Mobile devices always report enough space, because the backend's banner fallback
                // applies only to tablets.
                backend.SetScreenHasEnoughSpaceToShowBanner(GetCanvasWidth() >= 728.0);
                DebugLog("We are tablet!");
            } else {
                isTablet = false;
                backend.SetScreenHasEnoughSpaceToShowBanner(true);
                DebugLog("We are not a tablet!");
            }
        }            

        float GetDeviceDiagonalSizeInInches()
        {
            var inchesWidth = (float)Screen.width / Screen.dpi;
            var inchesHeight = (float)Screen.height / Screen.dpi;
            var diagonal = Mathf.Sqrt(Mathf.Pow(inchesWidth, 2) + Mathf.Pow(inchesHeight, 2));

            DebugLog("Screen DPI: " + Screen.dpi + ", WxH: " + Screen.width + "x" + Screen.height);
            DebugLog("Screen DP: Width: " + (Screen.width * 160d / Screen.dpi));
            DebugLog("Device diagonal inches: " + diagonal);
            DebugLog("Canvas Width: " + GetCanvasWidth());

            return diagonal;
        }

        double GetCanvasWidth()
        {
            // The starting value of 160 / dpi converts pixels to density-independent units. On
            // Android it is replaced with 1 / DisplayMetrics.density. For example, a
            // 1536-pixel-wide screen with density 2 gives 768, which passes the 728 check.
            float density = 160/Screen.dpi;

            if (Application.platform == RuntimePlatform.Android)
            {
                // Each Java proxy object sits in a using block, so it is disposed once the density
                // has been read.
                using ( var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer") )
                using ( var dmClass = new AndroidJavaClass("android.util.DisplayMetrics") )
                using ( var displayMetrics = new AndroidJavaObject("android.util.DisplayMetrics") )
                using ( var act = actClass.GetStatic<AndroidJavaObject>("currentActivity") )
                using ( var win = act.Call<AndroidJavaObject>("getWindowManager") )
                using ( var disp = win.Call<AndroidJavaObject>("getDefaultDisplay") )
                {
                    // getMetrics fills the passed DisplayMetrics object in place, and the density
                    // is then read from its field.
                    disp.Call("getMetrics", displayMetrics);

                    density = 1f / displayMetrics.Get<float>("density");
                }
            }

            return Screen.width * density;
        }

        private void DebugLog(string text)
        {
            Debug.Log("[AdUnitIDStore] " + text);
        }
    }
}
