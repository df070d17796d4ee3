using UnityEngine;

/// <summary>
/// A chalice on the board: tapped, it flies to the chalice counter and is credited there.
/// </summary>
public class Component_Energy : MonoBehaviour
{
    public void Event_EnergyHitUI()
    {
        DrawnObject drawnObject = GetComponent<DrawnObject>();
        Currencies.Credit(CurrencyID.Energy, (int)drawnObject.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, drawnObject);
    }
}
