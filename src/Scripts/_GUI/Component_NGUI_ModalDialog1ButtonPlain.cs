/*
 * Builds a generic one-button modal. ShowNewModal picks a prefab with or without a focal object,
 * instantiates it under the modal panel, fills in the texts and stores the three callbacks, then
 * shows it. Start later applies the backdrop and wires up the outside-tap closer. The main button
 * runs the button callback and then hides the dialog, while the close box and an outside tap run
 * the cancel callback. On disable the closed callback runs once and the object destroys itself.
 * The fields are public, and the two-button subclass fills them from its own ShowNewModal.
 */
using UnityEngine;

public class Component_NGUI_ModalDialog1ButtonPlain : MonoBehaviour
{
	public Component_NGUI_UITransition m_uiTransitioner;
	public UILabel m_header;
	public UILabel m_body;
	public UILabel m_button;
	public UISprite m_screenBackdrop;
	public GameObject m_spinningRays;
	public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

	[HideInInspector]
	public bool m_obscureScreen;
	[HideInInspector]
	public System.Action m_modalClosedCallback;
	[HideInInspector]
	public System.Action m_buttonPressed;
	[HideInInspector]
	public System.Action m_cancelledOut;
    [HideInInspector]
    public bool m_closeWithExternalTap = true;

	public static GameObject ShowNewModal(string headerText,
                                  		  string bodyText,
                                  		  string closeButtonText, 
		                                  bool obscureScreen, 
		                                  MatchObjectDefinition focalObjectDef,
                                          bool showSpinningRaysForFocalObject,
		                                  System.Action modalClosedCallback, 
		                                  System.Action buttonPressed, 
		                                  System.Action cancelledOut)
	{
		// The focal-object prefab variant is chosen whenever a definition is passed.
		GameObject prefab = (focalObjectDef == null) ?
        					PrefabDB.GetPrefab("ModalDialogGeneric1Button") : 
	        				PrefabDB.GetPrefab("ModalDialogGeneric1ButtonFocalObj");

		GameObject newGuyObj = NGUITools.AddChild(Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, prefab);
        if ( newGuyObj == null )
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
		
		Component_NGUI_ModalDialog1ButtonPlain newGuyComp = newGuyObj.GetComponent<Component_NGUI_ModalDialog1ButtonPlain>();
		if ( newGuyComp == null )
		{
			GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog1ButtonPlain on Modal Dialog: " + headerText);
			return newGuyObj;
		}
		

		// Simple text setup
		newGuyComp.m_header.text = headerText;
		newGuyComp.m_body.text = bodyText;
		newGuyComp.m_button.text = closeButtonText;

		// Callbacks
		newGuyComp.m_modalClosedCallback = modalClosedCallback;
		newGuyComp.m_buttonPressed = buttonPressed;
		newGuyComp.m_cancelledOut = cancelledOut;

		// for finalization
		newGuyComp.m_obscureScreen = obscureScreen;

		// If given a focal point prefab, instantiate it and all that. The rest, hide.
		if( focalObjectDef != null )
		{
            newGuyComp.m_drawnFocalObject.enabled = true;
			DrawnObject.CreateIcon_ForNGUI ( focalObjectDef.Prefab, newGuyComp.m_drawnFocalObject, false );	
			newGuyComp.m_spinningRays.SetActive( showSpinningRaysForFocalObject );

            // body is red when a focal object is shown
            newGuyComp.m_body.text = Globals.k_defaultDialogTextColorRed + newGuyComp.m_body.text;

			var bob = newGuyComp.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();
			
			if (bob != null && ((object)focalObjectDef) is BeingDefinition)
			{
				bob.enabled = false;
			}
		}

		newGuyComp.m_uiTransitioner.Show();

        return newGuyObj;
	}
	
	void Start()
	{
		if( m_obscureScreen ) 
		{
			m_screenBackdrop.gameObject.SetActive( true );
			GuiManager.StretchBackdropSpriteAcrossScreen( m_screenBackdrop, Singleton<UIPanelManager>.Instance.ModalPanel.transform );
		}
		else
		{
			m_screenBackdrop.gameObject.SetActive( false );
		}


		// Gotta hook this up to the blocker
		Component_NGUI_CloseWithExternalTap closeChecker = GetComponent<Component_NGUI_CloseWithExternalTap>();
		
		// A missing closer is reported as an error. When m_closeWithExternalTap is false, the
		// closer is disabled instead of being hooked up.
		if( closeChecker == null )
		{
			GuiManager.ErrorMessage("Expected to find a Component_NGUI_CloseWithExternalTap component on a modal dialog named " + m_header.text );
		}
        else if (!m_closeWithExternalTap)
        {
            closeChecker.enabled = false;
        }
		else // has a closer comp, so we gotta hook it up.
		{
			closeChecker.Event_ToCallWhenHideIsActivated += Event_HiddenWithExternalTap;
		}
	}

    public void Event_HiddenWithExternalTap()
    {
        Cancelled();
    }
    
    private void Cancelled()
    {
        if( m_cancelledOut != null )
        {
            m_cancelledOut();
        }
    }

	/// <summary>
	/// The callback runs first and the hide follows; the closed callback comes later, from
	/// OnDisable.
	/// </summary>
	public void MainButtonPressed()
	{
		if( m_buttonPressed != null )
		{
			m_buttonPressed();
		}
		
		Hide();
	}
	
	void OnDisable()
	{	
		// The callback is cleared before Destroy so that a second disable of this object cannot
		// run it again.
		if( m_modalClosedCallback != null )
		{
			m_modalClosedCallback();
			m_modalClosedCallback = null;
		}
		Destroy(gameObject);
	}
	
	public void Event_CloseBoxPressed()
	{
        // The close box counts as a cancel: the cancel callback runs first, then the dialog hides.
        Cancelled();

		Hide();
    }

    private void Hide()
    {
        m_uiTransitioner.Hide();
    }
}
