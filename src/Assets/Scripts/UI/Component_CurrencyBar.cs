using UnityEngine;

/// <summary>
/// A currency counter of the in-level HUD: shows the wallet's amount of its currency. Collected currency flies to its icon.
/// </summary>
public class Component_CurrencyBar : MonoBehaviour
{
    public CurrencyID m_currency;
    public UISprite m_iconSprite;
    public UILabel m_amountLabel;

    void Update()
    {
        m_amountLabel.text = Currencies.GetCurrencyAmount(m_currency).ToString();
    }
}
