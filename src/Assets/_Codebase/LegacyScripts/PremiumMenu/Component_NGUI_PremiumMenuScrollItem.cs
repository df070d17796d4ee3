using UnityEngine;
using System.Collections.Generic;
using BrataRen.MergeDragons;

/// <summary>
/// One row in the premium currency menu for a single PremiumCurrencyPackDefinition. SetInfo must
/// run before any handler, since they all read m_packDefinition.
/// </summary>
public class Component_NGUI_PremiumMenuScrollItem : MonoBehaviour
{
    static Color k_colorNormal = new Color(0.88f, 1f, 0.93f); // green
    static Color k_colorDarkPurple = new Color(0.453f, 0.453f, 1f); // dark blue-purple (for special bundles like subscriptions)

	public UIButton m_button;
	public Component_NGUI_DrawnObjectIcon m_mainIcon;
    public UILabel m_premiumCurrencyAmount;
	public UILabel m_premiumCurrencyAmount_small;
	public UILabel m_productName;
	public UILabel m_cost;
    public List<UILabel> names;
    public List<Component_NGUI_DrawnObjectIcon> drawnObjectIcons;

    public GameObject m_sizzleLabelObj;
    public UILabel m_sizzleLabel;
    public GameObject m_starEmblem;
    public GameObject m_soldOut;
    public GameObject m_bonusObjectLabel;
    public GameObject m_emptyBundleDecor;

    private PremiumCurrencyPackDefinition m_packDefinition;

	#region Event Handlers
	
	public void Event_Pressed() 
    {
        // Returns without feedback when billing is not ready. The menu stays open.
        if(!Billing.Ready) {
            return;
        }
        // The analytics location is "map" only for the WorldMap state. Every other state reports
        // "in_game".
        BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "itemClicked", m_packDefinition, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

        if (m_packDefinition.IsSubscription) {
            // If it's a subscription (DailyPass only?), show the subscription modal
            if (Game.InLevelOrHome) {
                Singleton<InLevel_UIEventHandler>.Instance.ShowDailyPassConfirmation(m_packDefinition);
            } else if (Game.InWorld) {
                Singleton<WorldMap_UIEventHandler>.Instance.ShowForPremiumCurrencySubscription(m_packDefinition);
            }
        } else {
            // If not, don't bother because it takes an extra click
		    Billing.Instance.TryMakePurchase(m_packDefinition);
        }
        // Hide the menu either way
        Component_NGUI_PremiumCurrencyMenu.HideMenu();
	}

	#endregion

    public void SetInfo(PremiumCurrencyPackDefinition def) {

        // Resets both objects first, because only the state-0 branch below changes them again.
        m_emptyBundleDecor.SetActive(false);
        m_bonusObjectLabel.SetActive(true);

		// Unlike the older purchase menu, this might need to be refreshed after the menu is reopened.
        m_packDefinition = def;

        m_cost.text = def.LocalizedCost;
        m_productName.text = def.LocalizedProductName;

        // Gem count amount
        var amountText = "" + string.Format("{0:n0}", def.NumberOfGems);
        m_premiumCurrencyAmount_small.gameObject.SetActive(def.IsSubscription);
        m_premiumCurrencyAmount.gameObject.SetActive(!def.IsSubscription);
		if (def.IsSubscription) {
            // E.g. 30 days of 100 gems reads "30 <Days> x 100", where <Days> is the localized
            // word.
            m_premiumCurrencyAmount_small.text = "" + def.SubscriptionDays + " " + I2.Loc.ScriptLocalization.Script.Days + " x " + amountText;
        } else {
            m_premiumCurrencyAmount.text = "+" + amountText;
        }

        SetSoldOutAndSpecialStateIfApplicable();
        // The main icon is created only once per item, so reopening or reassigning does not stack
        // icons.
        if (!m_mainIcon.HasDrawnObject) {
            // just force so sorting layers work
            DrawnObject.CreateIcon_ForNGUI(def.IconPrefab, m_mainIcon, true);
        }

        if (MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == 0){
            m_emptyBundleDecor.SetActive(true);
            m_bonusObjectLabel.SetActive(false);
        } else if (MergeDragonsAppConfig.PREMIUM_SHOP_2_STATE == 1){
            int count = 0;
            // count indexes names and drawnObjectIcons. Ids missing from
            // MatchObjectDefinition.Definitions use no slot, and both lists need an entry for
            // every matching bundle item.
            foreach (BundleItem item in def.BundleItems) {
                
                string id = item.BundleItemID;

                if (!MatchObjectDefinition.Definitions.ContainsKey(id)) {
                    continue;
                }

                // An amount of 1 shows no label; e.g. 5 shows " x5".
                if (item.Amount > 1){
                    names[count].text = " x" + item.Amount;
                }else{
                    names[count].text = string.Empty;
                }

                DrawnObject.CreateIcon_ForNGUI(PrefabDB.GetPrefab(MatchObjectDefinition.Definitions[id].PrefabName), drawnObjectIcons[count], false, true, RenderQueueModifierID.FRONT);
                drawnObjectIcons[count].gameObject.transform.parent.gameObject.SetActive(true);
                count ++;

            }

            // Blanks the remaining labels up to index 2, so names needs at least three entries.
            for (var i = count ; i < 3; i++){
                names[i].text = string.Empty;
            }
        }

    }

	public void UpdateAfterMenuReopened()
	{
		SetSoldOutAndSpecialStateIfApplicable();
	}

	/// <summary>
	/// Called on SetInfo and on every reopen. It reflects purchases and the daily pass state at the
	/// moment of the call.
	/// </summary>
	private void SetSoldOutAndSpecialStateIfApplicable() {
        var everPurchased = ShopSaveManager.HardCoinEverPurchased(m_packDefinition);
        // An active daily pass counts as sold out for subscription packs. LimitToOne packs are
        // sold out once ever bought.
        var soldOut = (m_packDefinition.LimitToOne && everPurchased) || (m_packDefinition.IsSubscription && DailyPass.Instance != null);
        var subscriptionActive = m_packDefinition.IsSubscription && DailyPass.Instance != null;

        // Show sizzle text if pack isn't sold out and has sizzle text
        if (!soldOut && m_packDefinition.SizzleTextLocKey != string.Empty) {
            m_sizzleLabel.text = I2.Loc.ScriptLocalization.Get(m_packDefinition.SizzleTextLocKey);
            m_sizzleLabelObj.SetActive(true);
        } else {
            m_sizzleLabelObj.SetActive(false);
        }
        // Show the star icon if done package is limited to once purchase or subscriptions always
        // (subscriptions always show this because they can be purchased multiple times; their own modal handles repurchasing while active)
        m_starEmblem.SetActive(m_packDefinition.LimitToOne || m_packDefinition.IsSubscription);
        if (m_packDefinition.LimitToOne || m_packDefinition.IsSubscription) {
            // Other packs keep whatever defaultColor the prefab has.
            m_button.defaultColor = k_colorDarkPurple;
        }
        // Show sold out for things that can only be purchased once once they are purchased (or subscriptions while active)
        if (soldOut || subscriptionActive) {
            m_soldOut.SetActive(true);
            // isEnabled is only ever set to false here, so a disabled row stays disabled for the
            // life of the object.
            m_button.isEnabled = false;
        } else {
            m_soldOut.SetActive(false);
        }
	}
}
