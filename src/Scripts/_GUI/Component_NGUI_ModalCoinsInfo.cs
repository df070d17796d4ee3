/*
 * Shows one currency's current amount against its cap, both as a "current / max" label and as a
 * fill bar, then plays the show transition. m_currencyType chooses which entries of the Currencies
 * tables are read.
 */
using UnityEngine;

/* Component_NGUI_ModalCoinsInfo
 * Purpose: Gives the player information about their currency count and capacity.
 * */
public class Component_NGUI_ModalCoinsInfo : MonoBehaviour 
{
	public CurrencyID m_currencyType;
	public UILabel Label_CurrentAmount;
	
	public UISlider Slider_CurrencyBar;

	public Component_NGUI_UITransition m_transitioner;

	public void Show()
	{
		SetInfo();
		m_transitioner.Show();
	}

	void SetInfo()
	{
		int currencyAmount = Currencies.CurrencyAmounts[m_currencyType];
		int maxAmount = Currencies.CurrencyCaps[m_currencyType];
		
		Label_CurrentAmount.text = string.Format("{0:n0}", currencyAmount) + " / " + string.Format("{0:n0}", maxAmount);
		
		// The fill is the amount divided by the cap, done in float so it is not cut to zero; for
		// example, 250 of 1,000 gives 0.25.
		Slider_CurrencyBar.value = (float)currencyAmount / (float)maxAmount;
	}

}
