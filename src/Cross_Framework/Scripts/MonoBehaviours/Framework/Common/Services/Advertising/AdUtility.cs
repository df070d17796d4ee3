/*
 * Sends "ad_request" analytics events through an analytics service registered with
 * RegisterProvider. Until a provider is registered, TrackAdEvent does nothing. Each event carries
 * the type, the ad unit id, and the network type, with an empty string when none is given. It may
 * also carry "mp_adUnitID" taken from the network data, followed by any extra parameters that have
 * been set.
 */
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.Analytics;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

public class AdUtility : IHasOPDependency<IAnalyticsService>
{
    private IAnalyticsService _analyticsProvider = null;

    private Dictionary<string, string> _analyticsParameters = null;

    public AdUtility() {}

    public void RegisterProvider(IAnalyticsService provider)
    {
        _analyticsProvider = provider;
    }

    public void TrackAdEvent(string type, string adUnitID, string networkType = null, Dictionary<string, object> networkData = null)
    {
        if (_analyticsProvider != null)
        {
            var payloadData = new Dictionary<string, string> {
	            { "type", type },
                { "ad_unit_id", adUnitID },
                { "network_type", networkType == null ? string.Empty : networkType },
            };

            // Only the "adUnitID" key of the network data is used, and its value is sent as a
            // string through ToString.
            if (networkData != null && networkData.ContainsKey("adUnitID")) {
                payloadData.Add("mp_adUnitID", networkData["adUnitID"].ToString());
            }

            // Extra parameters are added with Dictionary.Add, so an extra key that matches a
            // built-in key such as "type" throws ArgumentException.
            this.AppendAnalyticsParameters(ref payloadData);
            _analyticsProvider.TrackEvent("ad_request", payloadData);
        }
    }

    public void SetExtraAnalyticParameters(Dictionary<string, string> parameters)
    {
        // The caller's dictionary is stored by reference, so later changes to it appear in later
        // events. Passing null turns the extra parameters off.
        this._analyticsParameters = parameters;
    }

    private void AppendAnalyticsParameters(ref Dictionary<string, string> parameters)
    {
        if (this._analyticsParameters != null)
        {
            foreach (var item in this._analyticsParameters)
            {
                parameters.Add(item.Key, item.Value);
            }
        }
    }
}
