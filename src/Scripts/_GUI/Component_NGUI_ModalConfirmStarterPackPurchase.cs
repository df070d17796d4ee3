/*
 * Shows a confirmation dialog for a starter pack whose cost comes in as ready-made text.
 * ShowNewModal instantiates the prefab under the modal panel, fills in the labels and stores the
 * confirm callback and backdrop flag, and Start then applies the backdrop. No affordability check
 * is made: confirming hides the dialog and calls the confirm callback, and closing only hides it.
 * Disabling the object destroys it.
 */
using UnityEngine;

public class Component_NGUI_ModalConfirmStarterPackPurchase : MonoBehaviour
{
    public Component_NGUI_UITransition m_uiTransitioner;
    public UILabel m_header;
    public UILabel m_body_tall;
    public UILabel m_body_short;
    public UILabel m_costLabel;
    public UIButton m_confirmButton;
    public UISprite m_screenBackdrop;
    public GameObject m_spinningRays;
    public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;
 
    /// <summary>
    /// Called from ConfirmButtonPressed once the hide has started.
    /// </summary>
    System.Action m_purchaseConfirmedCallback;
    System.Action m_purchaseWindowCloseCallback;
    bool m_obscureScreen;
 
    public static GameObject ShowNewModal( string headerText,
                                                   string bodyText,
                                                   string i_localizedCost,
                                                   bool obscureScreen,
                                                   MatchObjectDefinition focalObjectDef,
                                                   bool showSpinningRaysForFocalObject,
                                                   System.Action purchaseConfirmedCallback,
                                                   System.Action i_purchaseWindowCloseCallback)
    {
        GameObject prefab = PrefabDB.GetPrefab("ModalDialogConfirmStarterPackPurchase");
 
        GameObject newGuyObj = NGUITools.AddChild(Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, prefab);
        if (newGuyObj == null)
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
 
        Component_NGUI_ModalConfirmStarterPackPurchase newGuyComp = newGuyObj.GetComponent<Component_NGUI_ModalConfirmStarterPackPurchase>();
        if (newGuyComp == null)
        {
            GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalConfirmStarterPackPurchase on Modal Dialog: " + headerText);
            // When the component is missing, the bare object is returned with no setup.
            return newGuyObj;
        }
        
        newGuyComp.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        newGuyComp.m_purchaseWindowCloseCallback = i_purchaseWindowCloseCallback;

        // Simple text setup
        newGuyComp.m_header.text = headerText;
        // The cost text is used exactly as passed, with no number formatting.
        newGuyComp.m_costLabel.text = i_localizedCost;
        newGuyComp.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        newGuyComp.m_obscureScreen = obscureScreen;

        // Only the short body label is used here, whatever focalObjectDef is.
        newGuyComp.m_body_short.text = bodyText;
        newGuyComp.m_body_short.enabled = true;
        newGuyComp.m_body_tall.enabled = false; 

        // focalObjectDef is used here only for its type check, which switches off the icon tween.
        // A null definition fails the check, so the tween is left alone.
        Component_GameObjBaseAnimTween bob = newGuyComp.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();
        if (bob != null && ((object)focalObjectDef) is BeingDefinition)
        {
            bob.enabled = false;
        }
 
        newGuyComp.m_uiTransitioner.Show();
 
        // The error is raised after showing, so a dialog without a confirm callback is still
        // displayed.
        if (purchaseConfirmedCallback == null)
        {
            GuiManager.ErrorMessage("A purchase confirmation callback must be passed in to the Purchase Confirmation Modal dialog. Currently, null is being passed.");
        }
 
        return newGuyObj;
    }
 
    void Start()
    {
        // True shows the backdrop stretched across the modal panel; false hides it.
        if (m_obscureScreen) 
        {
            m_screenBackdrop.gameObject.SetActive(true);
            GuiManager.StretchBackdropSpriteAcrossScreen(m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform);
        }
        else
        {
            m_screenBackdrop.gameObject.SetActive(false);
        }
    }
 
    public void ConfirmButtonPressed()
    {
        m_uiTransitioner.Hide();
 
        if (m_purchaseConfirmedCallback != null)
        {
            m_purchaseConfirmedCallback();
        }
    }

 
    /// <summary>
    /// Closing only hides the dialog; no callback runs on this path.
    /// </summary>
    public void CloseBoxPressed()
    {
        m_uiTransitioner.Hide();
    }
 
  void OnDisable()
    {   
        // Disabling destroys the dialog, so each instance is used once.
        Destroy(gameObject);
    }
 
}
