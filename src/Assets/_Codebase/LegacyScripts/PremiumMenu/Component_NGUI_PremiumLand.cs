/*
 * Shows and hides a purchase panel for one of two premium lands, chosen by an id string.
 * ShowForPremiumLandId stores the id, fills in the price, preview sprite and description, and
 * enables the buy button only when the goal is complete. Event_PurchaseButtonPressed later reads
 * that stored id to pick the pack passed to Billing, then hides the panel.
 */
using UnityEngine;

public class Component_NGUI_PremiumLand : MonoBehaviour
{
	public UIButton PurchaseButton;
    public UILabel PriceText;
    public Component_NGUI_DrawnObjectIcon premiumLandIcon;
    public UISprite LandPreview;
    public UILabel PremiumLandDescription;

	private string premiumLandId;

	public void Hide() {
		gameObject.SetActive(false);
	}

	public void ShowForPremiumLandId(string premiumLandId, bool isGoalComplete) {
		this.premiumLandId = premiumLandId;
        int numItemToUnlock = 0;
		if (premiumLandId == "premium_land") {
			PriceText.text = PremiumCurrencyPackDefinition.GetPremiumLandDefinition().LocalizedCost;
            LandPreview.spriteName = "Premium Land 1";
            numItemToUnlock = 33;
		} else if (premiumLandId == "premium_land_2") {
            PriceText.text = PremiumCurrencyPackDefinition.GetPremiumLand2Definition().LocalizedCost;
            LandPreview.spriteName = "Premium Land 2";
            numItemToUnlock = 17;
        } else {
			Debug.LogError("Premium land Id unknown: " + premiumLandId);
			// The id is already stored, but returning here skips SetActive(true), so the panel is
			// not shown for an unknown id.
			return;
		}


		gameObject.SetActive(true);
        PurchaseButton.isEnabled = isGoalComplete;
        // Both texts take the same count, e.g. 33 for "premium_land"; only the format string
        // changes with the goal state.
        PremiumLandDescription.text = isGoalComplete ? string.Format(I2.Loc.ScriptLocalization.Script.PremiumLand_Description, numItemToUnlock) : string.Format(I2.Loc.ScriptLocalization.Script.PremiumLand_Description_Locked, numItemToUnlock);
	}

	#region Event Handlers
		
    public void Event_HidePressed() {
        Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_Bundle_PageFlipSound[2], 1f);
        Hide();
    }

 	/// <summary>
 	/// An id matching neither branch makes no purchase but still hides the panel.
 	/// </summary>
 	public void Event_PurchaseButtonPressed() {
		if (premiumLandId == "premium_land") {
			Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetPremiumLandDefinition());
        } else if (premiumLandId == "premium_land_2") {
            Billing.Instance.TryMakePurchase(PremiumCurrencyPackDefinition.GetPremiumLand2Definition());
        }

		Hide();
	}
	#endregion
}
