/*
 * Confirms a gem subscription pack. ShowForSubscription stores the pack definition and writes its
 * gem and day counts into the localized body before showing. Both buttons log a UI event and hide
 * the dialog, and okay also starts the purchase of the stored pack. Start draws the gem icon only
 * if the icon holder has nothing drawn yet.
 */
using System;
using UnityEngine;

public class Component_NGUI_ModalDailyPassConfirm : MonoBehaviour
{
	public UILabel BodyText;

	public Component_NGUI_UITransition m_transitioner;

	public Component_NGUI_DrawnObjectIcon m_giantGemIcon;

    private PremiumCurrencyPackDefinition m_premiumPackDef;

    void Start()
    {
        if (!m_giantGemIcon.HasDrawnObject)
        {
            DrawnObject.CreateIcon_ForNGUI( PrefabDB.GetPrefab("Premium_1_Root"), m_giantGemIcon, false );  
        }
    }

    public void Event_OkayClicked()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("DailyPassConfirm", "Okay");
        Billing.Instance.TryMakePurchase(m_premiumPackDef);
        m_transitioner.Hide();
    }
    
    public void Event_CancelClicked()
    {
        BrataRen.MergeDragons.GGAnalyticsHelper.SendUIEvent("DailyPassConfirm", "Cancel");
        // Cancel also logs a store funnel event tagged "map" on the world map and "in_game"
        // everywhere else.
        BrataRen.MergeDragons.GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "cancel", m_premiumPackDef, Game.GameState==GameStateID.WorldMap ? "map" : "in_game");
        m_transitioner.Hide();
    }

    public void ShowForSubscription(PremiumCurrencyPackDefinition def)
	{
		SetInfo( def );
		m_transitioner.Show();
	}
	
    void SetInfo(PremiumCurrencyPackDefinition def)
    {
        m_premiumPackDef = def;
        string text = I2.Loc.ScriptLocalization.Script.Dialog_DailyGems_Confirm_Body;
        // Placeholders are filled with a plain Replace; for example, a pack of 30 gems over 7 days
        // turns "{0}" into "30" and "{1}" into "7".
        text = text.Replace("{0}", def.NumberOfGems.ToString());
        text = text.Replace("{1}", def.SubscriptionDays.ToString());
        BodyText.text = text;
    }
}
