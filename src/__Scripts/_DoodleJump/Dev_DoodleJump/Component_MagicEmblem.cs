/*
 * When called, credits the owner's Strength as Emblems. If the credit reports an overflow, it
 * spawns that remainder at the coin bar's icon.
 */
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// A component to handle scripted behavior unique to magic stars.
/// </summary>
public class Component_MagicEmblem : MonoBehaviour
{

    public void Event_EmblemHitUI()
    {
        DrawnObject owner = GetComponent<DrawnObject>();
        int overflow = Currencies.Credit(CurrencyID.Emblems, (int)owner.Strength, EnumEconEarnType.COLLECT, owner, null, null);
        // Zero or a negative overflow means the whole amount was credited, so nothing more is
        // spawned.
        if (overflow <= 0)
        {
            return;
        }

        Vector3 globalPoint = GuiManager.GetWorldPositionOfGUI(Singleton<InLevel_UIEventHandler>.Instance.Bar_Coins.m_iconSprite.gameObject);

        Globals.HandleCurrencyRemainderCreation(globalPoint, "Magic_Coin_Overflow", overflow);
    }


}
