using UnityEngine;
using BrataRen.MergeDragons;

/// <summary>
/// Shared by several purchase buttons. It shows a lock while child mode is on and routes taps to
/// the premium menu.
/// </summary>
public class Component_NGUI_PremiumPurchaseButton : Singleton<Component_NGUI_PremiumPurchaseButton> {

	public GameObject m_childLockIcon;
	public UIButton m_button;

	void OnEnable()
	{
		// Refreshes on every enable, so a child mode change made while the button was hidden shows
		// up when it reappears.
		UpdateStatusForCurrentChildMode();
	}

	#region Event Handlers

	// Note: Multiple objects use this event.
	// Main purchase button, on-screen purchase button and the red plus on the currency counter.
	public void Event_Tapped()
	{
        // Both events are sent before the child mode check, so blocked taps are counted too.
        GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "Purchase");
        GGAnalyticsHelper.SendStoreFunnelIAPEvent("iap", "storeOpen", null, Game.GameState == GameStateID.WorldMap ? "map" : "in_game");

		if (Game.ChildModeOn)
			GuiManager.ShowModal_1Button(I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, I2.Loc.ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
		else
			Component_NGUI_PremiumCurrencyMenu.TriggerMenu();
	}

    //pressed refill energy button
    public void Event_RefillEnergyTapped()
    {
        GGAnalyticsHelper.SendUIEvent("PremiumCurrencyMenu", "RefillEnergy");
        Currencies.ShowRefillEnergyDialog();
    }


    #endregion

    public void UpdateStatusForCurrentChildMode()
	{
		m_childLockIcon.SetActive(Game.ChildModeOn);
	}
}
