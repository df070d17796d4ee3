using UnityEngine;
using BrataRen.MergeDragons;

/* Component_NGUI_ModalEnergyInfo
 * Purpose: Gives the player information about their energy count and the time until the next energy.
 * Includes a "Refill" button that opens the refill energy dialog while energy is not full.
 * */
public class Component_NGUI_ModalEnergyInfo : MonoBehaviour 
{
	public UILabel EnergyCount;
    public UILabel EnergyCountdown;
    public UIButton ButtonRefill;

	public Component_NGUI_UITransition m_transitioner;

    /// <summary>
    /// Refreshed every frame so the countdown and the full state stay current while the dialog is
    /// open.
    /// </summary>
    void Update()
    {
        UpdateState();
    }

    void UpdateState()
    {
        EnergyCount.text = Currencies.Energy.ToString();

        if (Currencies.IsFull(CurrencyID.Energy))
        {
            EnergyCountdown.text = I2.Loc.ScriptLocalization.Script.Dialog_Energy_Full;
            // The guards write isEnabled only when it actually changes.
            if (ButtonRefill.isEnabled)
            {
                ButtonRefill.isEnabled = false;
            }
        }
        else
        {
            EnergyCountdown.text = Currencies.s_nextEnergyTime.GetDisplayStringOfCountdown(false, 2);
            if (!ButtonRefill.isEnabled)
            {
                ButtonRefill.isEnabled = true;
            }
        }
    }
    
    public void Event_OkayClicked()
    {
        GGAnalyticsHelper.SendUIEvent("EnergyInfo", "Okay");
        m_transitioner.Hide();
    }

    /// <summary>
    /// Hides before opening the refill dialog.
    /// </summary>
    public void Event_RefillClicked()
    {
        GGAnalyticsHelper.SendUIEvent("EnergyInfo", "Refill");
        m_transitioner.Hide();
        Currencies.ShowRefillEnergyDialog();
    }

    public void Event_Show()
    {
        m_transitioner.Show();
    }
}
