/*
 * When a stone reaches the UI, credits its strength as stone currency. Any amount the credit could
 * not take is spawned as overflow at the stone bar icon.
 */
using UnityEngine;

public class Component_Stone : MonoBehaviour
{
    public void Event_StoneHitUI()
    {
        DrawnObject drawnObject = GetComponent<DrawnObject>();
        // The cast truncates a fractional Strength toward zero.
        var excess = Currencies.Credit(CurrencyID.Stone, (int)drawnObject.Strength, BrataRen.MergeDragons.EnumEconEarnType.COLLECT, drawnObject);

        // handle overflow
        if (excess <= 0) return;
        Vector3 statWorldLocation = GuiManager.GetWorldPositionOfGUI(Singleton<InLevel_UIEventHandler>.Instance.Bar_Stone.m_iconSprite.gameObject);
        Globals.HandleCurrencyRemainderCreation(statWorldLocation, "Stone_Overflow", excess);
    }
}
