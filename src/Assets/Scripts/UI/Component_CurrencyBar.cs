using UnityEngine;

/// <summary>
/// A currency counter of the in-level HUD. Collected currency flies to its icon.
/// </summary>
public class Component_CurrencyBar : MonoBehaviour
{
    public UISprite m_iconSprite;
}
