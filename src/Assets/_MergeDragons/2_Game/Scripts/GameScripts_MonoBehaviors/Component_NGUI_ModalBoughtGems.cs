/*
 * Shows the confirmation after a premium currency pack is bought. ShowFor stores the pack
 * definition and writes its gem count into the localized body text in place of {0}. It then draws
 * the pack's icon, spawns the pack's particle effect over the given widget and plays the show
 * transition. Event_Hide reports the dismissal to analytics and hides the popup.
 */
using BrataRen.MergeDragons;
using I2.Loc;
using System;
using UnityEngine;

public class Component_NGUI_ModalBoughtGems : MonoBehaviour
{
    public UILabel BodyText;
    public Component_NGUI_UITransition m_transitioner;
    public Component_NGUI_DrawnObjectIcon m_iconContainer;
    public UIWidget WidgetToCreateParticlesOver;
    
    private PremiumCurrencyPackDefinition m_premiumPackDef;

    public void ShowFor(PremiumCurrencyPackDefinition def)
    {
        m_premiumPackDef = def;
        string text = ScriptLocalization.Script.Dialog_BoughtGems_Body;
        text = text.Replace("{0}", def.NumberOfGems.ToString());
        BodyText.text = text;

        GameObject prefab = def.IconPrefab;
        Debug.Log("premium pack definition icon prefab : " + prefab);
        DrawnObject.CreateIcon_ForNGUI(prefab, m_iconContainer, false);
        
        Globals.CreateParticlesOverUI(def.ParticlesOnGotGemsDialog.name, WidgetToCreateParticlesOver, WidgetToCreateParticlesOver.gameObject);

        m_transitioner.Show();
    }

    public void Event_Hide()
    {
        GGAnalyticsHelper.SendUIEvent("BoughtGems", "Hide");
        m_transitioner.Hide();
    }
}
