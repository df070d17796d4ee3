/*
 * Singleton that gives other code one place to reach the HUD, modal, info bar, tome tip, shop and
 * premium panels.
 */
using UnityEngine;

public class UIPanelManager : Singleton<UIPanelManager>
{
    public UIPanel          HUDPanel;
    public UIPanel          ModalPanel;
    public UIPanel          ObjectInfoBarPanel;
    public UIPanel          TomeTipPanel;
    public UIPanel          ShopPanel;
    public UIPanel          PremiumPanel;

}
