/*
 * Ad data types. AdUnitInfo ties a device type and a lookup key (infoId) to an ad unit id and an
 * ad type. The event data classes carry an AdUnitInfo with an optional network name and network
 * data. Their subclasses add an error string, a banner size, or a reward currency and amount.
 * Every setter is internal, so code outside this assembly can only read these values.
 */
using System.Collections.Generic;

namespace BrataRen.Framework.Services.Advertising
{
    public class AdUnitInfo
    {
        public AdUnitInfo(AdDeviceType deviceType, string infoId, string adUnitId, AdType adType)
        {
            this.deviceType = deviceType;
            this.infoId = infoId;
            this.adUnitId = adUnitId;
            this.adType = adType;
        }

        /// <summary>
        /// With internal setters, only code in the same assembly can change these values after
        /// construction.
        /// </summary>
        public AdDeviceType deviceType { get; internal set; }
        public string infoId { get; internal set; }
        public string adUnitId { get; internal set; }
        public AdType adType { get; internal set; }
    }

    public class AdEventData
    {
        /// <summary>
        /// The parameterless constructor leaves adUnitInfo, networkName and networkData as null.
        /// </summary>
        public AdEventData() { }

        public AdEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null)
        {
            this.adUnitInfo = adUnitInfo;
            this.networkName = networkName;
            this.networkData = networkData;
        }

        public AdUnitInfo adUnitInfo { get; internal set;}
        public string networkName { get; internal set; }
        public Dictionary<string, object> networkData { get; internal set; }
    }

    public class AdErrorEventData : AdEventData
    {
        public AdErrorEventData() : base () { }

        public AdErrorEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, string errorString = null)
            : base(adUnitInfo, networkName, networkData)
        {
            this.errorString = errorString;

        }

        public string errorString { get; internal set; }
    }


    public class AdBannerShownEventData : AdEventData
    {
        public AdBannerShownEventData() : base () { }

        public AdBannerShownEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, float? width = null, float? height = null) 
            : base(adUnitInfo, networkName, networkData) 
        {
            // An omitted width or height stays at the float default of 0, so a missing size cannot
            // be told apart from a size of 0.
            if (width.HasValue) {
                this.width = width.Value;
            }

            if (height.HasValue) {
                this.height = height.Value;
            }
        }

        public float width { get; internal set;}
        public float height { get; internal set;}
    }

    public class RewardReceivedEventData : AdEventData
    {
        public RewardReceivedEventData() : base () { }

        public RewardReceivedEventData(AdUnitInfo adUnitInfo, string networkName = null, Dictionary<string, object> networkData = null, string currencyType = null, float? amount = null) 
            : base(adUnitInfo, networkName, networkData) 
        {
            // A null currencyType is stored as is.
            this.currencyType = currencyType;

            // An omitted amount leaves the property at 0.
            if (amount.HasValue) {
                this.amount = amount.Value;
            }
        }

        public string currencyType { get; internal set; }
        public float amount { get; internal set; }
    }

}
