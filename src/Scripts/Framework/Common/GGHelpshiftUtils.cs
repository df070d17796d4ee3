/*
 * Opens the Helpshift FAQ screen with a metadata map describing the player's spending, currency,
 * progress and account ids. ShowHelpshift builds the config and calls GetMetadataMap.
 * GetMetadataMap reads InnerMetrics, currencies, level data, cloud save state and the user and
 * Facebook services at call time, so the values reflect the moment the screen opens.
 */
using System.Collections.Generic;
using UnityEngine;
using BrataRen.MergeDragons;
using BrataRen.Framework.Services.SocialNetwork.Facebook;

public static class GGHelpshiftUtils
{
    public static void ShowHelpshift()
    {
        Dictionary<string, object> config = new Dictionary<string, object>();
        config.Add("hs-custom-metadata", GetMetadataMap());
        // Contact Us is offered only to players with at least one purchase or purchased gem;
        // everyone else sees FAQs alone.
        bool enableContactUs = InnerMetrics.GemsPurchased > 0 || InnerMetrics.NumPurchasesMade > 0;
        config.Add("enableContactUs", enableContactUs ? "always" : "never");
        Helpshift.HelpshiftSdk.getInstance().showFAQs(config);
    }

	public static Dictionary<string, object> GetMetadataMap()
	{
		// Stays empty unless the player is logged in to Facebook and the adapter returns a user.
		string facebookId = string.Empty;
		var facebook = GGServices.GetFacebookAdapter();
		if (facebook.IsLoggedIn())
		{
			FBUser fbUser = facebook.GetMe();
			if (fbUser != null)
			{
				facebookId = fbUser.Id;
			}
		}

		Dictionary<string, object> metadata = new Dictionary<string, object>();
		metadata.Add("iap_spent_amount_dollars", InnerMetrics.DollarsSpentVerified);
		metadata.Add("iap_num_purchase_made", InnerMetrics.NumPurchasesMade);
		if (InnerMetrics.MostRecentSpend != null)
		{
			// The TimeStamp difference is read as seconds and reported as fractional days, e.g.
			// 129600 seconds gives 1.5.
			metadata.Add("iap_most_recent_purchase", System.TimeSpan.FromSeconds(new TimeStamp() - InnerMetrics.MostRecentSpend).TotalDays);
		}
		metadata.Add("iap_verification_failed", InnerMetrics.HasEverFailedIapVerification);
		metadata.Add("gems_spent", InnerMetrics.GemsSpent);
		metadata.Add("gems_purchased", InnerMetrics.GemsPurchased);
		metadata.Add("gems_amount", Currencies.GetCurrencyAmount(CurrencyID.Premium));
		if (InnerMetrics.FirstSession != null)
		{
			metadata.Add("engage_days_played", System.TimeSpan.FromSeconds(new TimeStamp() - InnerMetrics.FirstSession).TotalDays);
		}
		metadata.Add("engage_dragon_power", LevelDataManager.GetTotalDragonPowerInAllCamps());
		metadata.Add("engage_total_stars", LevelDataManager.TotalStarsEarned);
		metadata.Add("cloud_save_active", Game.Instance.CloudSaveManager.isActive);
		metadata.Add("facebook_id", facebookId);
        metadata.Add("servogram_id", GGServices.GetUserService().GetUserID());
        metadata.Add("app_version", BrataRen.Framework.Core.App.GGApp.AppVersion);
        return metadata;
	}
}
