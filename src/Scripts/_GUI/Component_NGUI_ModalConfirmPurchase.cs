/*
 * Builds and runs a purchase confirmation dialog. The static ShowNewModal instantiates the prefab
 * under the modal panel, fills in the header, body, cost and icons, stores the currency, amount,
 * callbacks and backdrop flag on the new component, and starts the show transition. Unity's Start
 * runs later: it reads the stored backdrop flag and hooks the outside-tap closer to the cancel
 * path. Confirming checks affordability again before calling the confirm callback, while the close
 * box or an outside tap calls the cancel callback. Disabling the object destroys it, so each
 * dialog is used once.
 */
using UnityEngine;

public class Component_NGUI_ModalConfirmPurchase : MonoBehaviour
{
	public Component_NGUI_UITransition m_uiTransitioner;
	public UILabel m_header;
	public UILabel m_body_tall;
	public UILabel m_body_short;
	public UILabel m_costLabel;
    public Component_NGUI_DrawnObjectIcon m_drawnCurrencyIcon;
	public UIButton m_confirmButton;
	public UISprite m_screenBackdrop;
	public GameObject m_spinningRays;
	public Component_NGUI_DrawnObjectIcon m_drawnFocalObject;

	/// <summary>
	/// Called only from ConfirmButtonPressed, and only when the cost is still affordable at the
	/// moment of the press.
	/// </summary>
	System.Action m_purchaseConfirmedCallback;
	System.Action m_purchaseCancelledCallback;
	/// <summary>
	/// Set by ShowNewModal before Start runs, so that Start can decide whether to show the
	/// stretched backdrop.
	/// </summary>
	bool m_obscureScreen;
	CurrencyID m_currencyType;
	/// <summary>
	/// Kept together with m_currencyType so ConfirmButtonPressed can check affordability again when
	/// the button is pressed, not only at creation.
	/// </summary>
	int m_currencyAmount;

	public static GameObject ShowNewModal( string headerText,
                                  		   string bodyText,
	                                       CurrencyID currencyType, 
	                                       int currencyAmount, 
		                                   bool obscureScreen, 
		                                   MatchObjectDefinition focalObjectDef, 
		                                   bool showSpinningRaysForFocalObject,
		                                   System.Action purchaseConfirmedCallback, 
		                                   System.Action purchaseCancelledCallback )
	{
		GameObject prefab = PrefabDB.GetPrefab("ModalDialogConfirmPurchase");
		
		GameObject newGuyObj = NGUITools.AddChild(Singleton<UIPanelManager>.Instance.ModalPanel.gameObject, prefab);
        // A null result means the prefab could not be added; nothing else is set up and null is
        // returned to the caller.
        if ( newGuyObj == null )
        {
            GuiManager.ErrorMessage("Had a problem instantiating Modal Dialog: " + headerText);
            return null;
        }
		
		Component_NGUI_ModalConfirmPurchase newGuyComp = newGuyObj.GetComponent<Component_NGUI_ModalConfirmPurchase>();
		// If the component is missing, the bare object is returned with no setup, so a non-null
		// return does not guarantee a working dialog.
		if ( newGuyComp == null )
		{
			GuiManager.ErrorMessage("Had a problem finding component Component_NGUI_ModalDialog1ButtonPlain on Modal Dialog: " + headerText);
			return newGuyObj;
		}
		

		// Simple text setup
		newGuyComp.m_header.text = headerText;
        newGuyComp.m_currencyType = currencyType;
        newGuyComp.m_currencyAmount = currencyAmount;
        newGuyComp.m_costLabel.text = string.Format("{0:n0}", newGuyComp.m_currencyAmount);
        newGuyComp.m_purchaseConfirmedCallback = purchaseConfirmedCallback;
        newGuyComp.m_purchaseCancelledCallback = purchaseCancelledCallback;
        newGuyComp.m_obscureScreen = obscureScreen;
		// Exactly one body label is enabled: the tall one when there is no focal object, the short
		// one when there is.
		if(focalObjectDef == null)
		{	
			newGuyComp.m_body_tall.text = bodyText;
			newGuyComp.m_body_short.enabled = false;
			newGuyComp.m_body_tall.enabled = true;
		}
		else
		{
            newGuyComp.m_body_short.text = bodyText;
			newGuyComp.m_body_short.enabled = true;
			newGuyComp.m_body_tall.enabled = false; 
		}
		

		// If given a focal point prefab, instantiate it and all that. The rest, hide.
		if( focalObjectDef != null )
		{
			DrawnObject.CreateIcon_ForNGUI ( focalObjectDef.Prefab, newGuyComp.m_drawnFocalObject, false );	
			newGuyComp.m_spinningRays.SetActive( showSpinningRaysForFocalObject );

			Component_GameObjBaseAnimTween bob = newGuyComp.m_drawnFocalObject.GetComponent<Component_GameObjBaseAnimTween>();

			// For a BeingDefinition the icon's tween is switched off; for other definitions the
			// tween keeps whatever state the prefab gives it.
			if( bob != null && ((object)focalObjectDef) is BeingDefinition )
			{
				bob.enabled = false;
			}
		}

		// don't allow confirmation if cannot afford, except for premium currency
		if(!Currencies.CanAfford( currencyType, currencyAmount ) && currencyType != CurrencyID.Premium)
		{
			newGuyComp.m_confirmButton.enabled = false;
		}
		
		// Drawn Currency Icon
        DrawnObject.CreateIcon_ForNGUI( Currencies.CurrencyIconPrefabs[ currencyType ], newGuyComp.m_drawnCurrencyIcon, false );

		newGuyComp.m_uiTransitioner.Show();
		
		// This error is raised after the dialog is already shown, so the dialog still appears, and
		// confirming then only hides it.
		if(purchaseConfirmedCallback == null)
		{
			GuiManager.ErrorMessage("A purchase confirmation callback must be passed in to the Purchase Confirmation Modal dialog. Currently, null is being passed.");
		}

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
		
		// If the closer component is missing, outside taps do not reach the cancel callback from
		// here.
		if( (closeChecker) != null )
		{
			closeChecker.Event_ToCallWhenHideIsActivated += Event_HiddenWithExternalTap;
		}
	}
	
	public void ConfirmButtonPressed()
	{
		m_uiTransitioner.Hide();
		
		// Be sure to not spend if you can't afford it
		if( !Currencies.CanAfford( m_currencyType, m_currencyAmount ) )
		{
			if( m_currencyType == CurrencyID.Premium )
			{
				Currencies.ShowNotEnoughPremiumCurrency( false ); // since the player knows they can't afford (here), show only the "close" button, not the go to shop button
			}
			
			m_uiTransitioner.Hide();
			
			return;
		}

		if( m_purchaseConfirmedCallback != null )
		{
			m_purchaseConfirmedCallback();
		}
	}

    public void Event_HiddenWithExternalTap()
    {
        Cancelled();
    }
	
	public void CloseBoxPressed()
	{
		m_uiTransitioner.Hide();
        // Closing with the box counts as a cancel, just like an outside tap.
        Cancelled();
	}
    private void Cancelled()
    {
        if (m_purchaseCancelledCallback != null)
		{
			m_purchaseCancelledCallback();
		}
	}
	
	void OnDisable()
	{	
		// Any disable destroys the dialog, so a hidden instance is never reused.
		Destroy(gameObject);
	}
	
}
