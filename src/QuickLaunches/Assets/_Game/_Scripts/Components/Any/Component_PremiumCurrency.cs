using UnityEngine;

/// <summary>
/// A gem on the board: tapped, it flies to the gem counter and is credited there.
/// </summary>
public class Component_PremiumCurrency : MonoBehaviour
{
    public void Event_PremiumCurrencyHitUI()
    {
        DrawnObject drawnObject = GetComponent<DrawnObject>();
        Currencies.Credit(CurrencyID.Premium, (int)drawnObject.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, drawnObject);
    }
}
