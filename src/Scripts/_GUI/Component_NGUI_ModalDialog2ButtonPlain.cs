/*
 * Extends the one-button dialog with a green action button and a red button. ShowNewModal builds
 * the two-button prefab, fills in the inherited header, body, callbacks and flags, and reuses the
 * base class's Start, outside-tap, close and destroy behavior. The inherited m_button label
 * carries the red text and m_buttonPressed holds the action callback, while the red button runs
 * its own callback. The short overload supplies defaults for everything else.
 */
using UnityEngine;
using I2.Loc;

public class Component_NGUI_ModalDialog2ButtonPlain : Component_NGUI_ModalDialog1ButtonPlain
{
	public UILabel m_buttonActionLabel_Green;
    public UILabel m_bodyShort;

	/// <summary>
	/// Fires at most once, because RedButtonPressed clears it after running it.
	/// </summary>
	private System.Action m_buttonRedPressedCallback;

    public void RedButtonPressed()
	{
		// The red path hides first and does not call the cancel callback; the closed callback
		// still runs later from the base class's OnDisable.
		m_uiTransitioner.Hide();
		
		if( m_buttonRedPressedCallback != null )
		{
			m_buttonRedPressedCallback();
			m_buttonRedPressedCallback = null;
		}
	}

	public static GameObject ShowNewModal(string headerText,
                                  		  string bodyText,
	                                      string actionButtonText,
		                                  bool obscureScreen,
                                          System.Action actionButtonPressedCallback)
    {
        // The defaults are a localized Cancel label on the red button, no red or closed callback,
        // outside tap enabled, and no focal object or rays.
        return ShowNewModal(headerText, bodyText, actionButtonText, ScriptLocalization.Script.Button_Cancel, obscureScreen, actionButtonPressedCallback, null, null, true, null, false);
    }

	public static GameObject ShowNewModal(string headerText,
                                  		  string bodyText,
	                                      string actionButtonText,
                                  		  string redButtonText, 
		                                  bool obscureScreen, 
		                                  System.Action actionButtonPressedCallback, 
		                                  System.Action redButtonCallback,
										  System.Action modalClosedCallback,
                                          bool closeWithExternalTap,
                                          MatchObjectDefinition focalObjectDef,
                                          bool showSpinningRaysForFocalObject)
	{
		GameObject prefab = PrefabDB.GetPrefab("ModalDialogGeneric2Button");
		
		GameObject newGuyObj = NGUITools.AddChild(Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, prefab);
        if ( newGuyObj == null )
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
		
		Component_NGUI_ModalDialog2ButtonPlain newGuyComp = newGuyObj.GetComponent<Component_NGUI_ModalDialog2ButtonPlain>();
		if ( newGuyComp == null )
		{
			GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog2ButtonPlain on Modal Dialog: " + headerText);
			return newGuyObj;
		}
		

		// Simple text setup
		newGuyComp.m_header.text = headerText;

        // The red color prefix is added in both branches. With a focal object the short label
        // shows and the tall one hides; without one it is the reverse.
        if (focalObjectDef != null)
        {
            newGuyComp.m_bodyShort.text = Globals.k_defaultDialogTextColorRed + bodyText;
            newGuyComp.m_bodyShort.gameObject.SetActive(true);
            newGuyComp.m_body.gameObject.SetActive(false);
        }
        else
        {
            newGuyComp.m_body.text = Globals.k_defaultDialogTextColorRed + bodyText;
            newGuyComp.m_body.gameObject.SetActive(true);
            newGuyComp.m_bodyShort.gameObject.SetActive(false);
        }

		// If given a focal point prefab, instantiate it and all that. The rest, hide.
		if( focalObjectDef != null )
		{
			DrawnObject.CreateIcon_ForNGUI ( focalObjectDef.Prefab, newGuyComp.m_drawnFocalObject, false );	

			newGuyComp.m_spinningRays.SetActive( showSpinningRaysForFocalObject );
	
			var bob = newGuyComp.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();
			
			if( bob != null && ((object)focalObjectDef) is BeingDefinition )
			{
				bob.enabled = false;
			}
		} else
        {
            // Without a focal object, both the icon and the rays are switched off.
            newGuyComp.m_drawnFocalObject.gameObject.SetActive(false);
            newGuyComp.m_spinningRays.SetActive(false);
        }

		// Callbacks
		newGuyComp.m_button.text = redButtonText;
		newGuyComp.m_buttonRedPressedCallback = redButtonCallback;
		newGuyComp.m_modalClosedCallback = modalClosedCallback;

		// Tall tall green button
		newGuyComp.m_buttonActionLabel_Green.text = actionButtonText;
		newGuyComp.m_buttonPressed = actionButtonPressedCallback;
		
		// for finalization
		newGuyComp.m_obscureScreen = obscureScreen;
        // Read by the base class's Start to decide whether the outside-tap closer is hooked up or
        // disabled.
        newGuyComp.m_closeWithExternalTap = closeWithExternalTap;

		newGuyComp.m_uiTransitioner.Show();

		return newGuyObj;
	}
}
