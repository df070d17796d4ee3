/*
 * Shows one currency's current amount against its cap, both as formatted text and as a fill bar.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using UnityEngine;

public class Component_NGUI_ModalCurrencyInfo : MonoBehaviour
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
        int amount = Currencies.CurrencyAmounts[m_currencyType];
        int cap = Currencies.CurrencyCaps[m_currencyType];
        // The n0 format adds group separators with no decimals, so in an English culture 1234 of
        // 5000 reads "1,234 / 5,000". The slider gets amount divided by cap, for example 0.25 for
        // 250 of 1000.
        Label_CurrentAmount.text = string.Format( "{0:n0}", amount ) + " / " + string.Format( "{0:n0}", cap );
        Slider_CurrencyBar.value = ( (float)amount ) / ( (float)cap );
    }

}
