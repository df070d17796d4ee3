/*
 * Builds a description of a modal dialog through static factory methods and later shows it. Each
 * factory stores the header, body, button labels, callbacks, currency data and an optional focal
 * object definition that its dialog kind needs. ShowModal then branches on the stored type and
 * passes those fields to one of four NGUI modal components. Fields a factory does not set keep
 * their defaults, which are null, false or zero, except that closing with an external tap defaults
 * to true. The two purchase factories can return a plain one-button notice instead of a purchase
 * dialog when child mode is on.
 */
using System;
using UnityEngine;
using I2.Loc;



public class ModalDialogDefinition
{
	/// <summary>
	/// ShowModal uses this value to pick which component to call, so it also decides which of the
	/// other fields are read at all.
	/// </summary>
	private ModalDialogTypeID	m_type;
	private string				m_header;
	private string				m_body;
	private string				m_button1;
	private string				m_button2;
	private MatchObjectDefinition		m_focalObjDef;
	private bool					m_showRaysForFocalObj;
	
	/// <summary>
	/// The currency type and cost are passed on only for PurchaseConfirmation. The starter pack
	/// dialog uses m_localizedCost instead, which is a price string that is already formatted.
	/// </summary>
	private CurrencyID			m_currencyType;
	private int					m_cost;
	private string 				m_localizedCost;
	
	private bool				m_obscureScreen;
	/// <summary>
	/// Only the Simple_2Button dialog passes this flag on. Only the two-button factories that take
	/// a closeWithExternalTap argument change it, so every other dialog keeps true.
	/// </summary>
	private bool				m_closeWithExternalTap = true;
	/// <summary>
	/// For purchase dialogs, m_callback1 runs on confirm and m_callback2 on cancel. For one-button
	/// dialogs, m_callback2 holds the cancelled-out callback, and m_closedCallback is separate from
	/// both.
	/// </summary>
	private System.Action		m_callback1;
	private System.Action		m_callback2;
	private System.Action		m_closedCallback;


	public ModalDialogDefinition()
	{	}


	public static ModalDialogDefinition GetNew_Simple1Button(string headerText, string bodyText)
	{
		// The shortest overload uses the localized Okay label and obscures the screen. It sets no
		// close callback and no focal object.
		return ModalDialogDefinition.GetNew_Simple1Button(headerText, bodyText, I2.Loc.ScriptLocalization.Script.Button_Okay, true, null);
	}

	public static ModalDialogDefinition GetNew_Simple1Button(string headerText,
	                                                         string bodyText,
	                                                         string closeButtonText,
	                                                         bool obscureScreen,
	                                                         System.Action modalClosedCallback)
	{
		// Passing string.Empty as the focal prefab name makes the full overload skip the
		// definition lookup.
		return ModalDialogDefinition.GetNew_Simple1Button(headerText, bodyText, closeButtonText, obscureScreen, string.Empty, false, modalClosedCallback, null, null);
	}


	public static ModalDialogDefinition GetNew_Simple1Button( 	string headerText,
															string bodyText,
															string closeButtonText,
															bool obscureScreen,
															string focalObjectPrefabName,
															bool showSpinningRaysForFocalObject,
															System.Action modalClosedCallback,
															System.Action button1Callback = null,
															System.Action cancelledOutCallback = null
															)
	{
		// Create new def.
		ModalDialogDefinition def = new ModalDialogDefinition();
		def.m_type = ModalDialogTypeID.Simple_1Button;
		def.m_header = headerText;
		def.m_body = bodyText;
		def.m_button1 = closeButtonText;
		def.m_obscureScreen = obscureScreen;
		def.m_showRaysForFocalObj = showSpinningRaysForFocalObject;
		def.m_callback1 = button1Callback;
		def.m_callback2 = cancelledOutCallback;
		def.m_closedCallback = modalClosedCallback;
		
		// An empty name means the dialog has no focal object. A non-empty name is resolved in
		// MatchObjectDefinition.Definitions when the definition is built, not when the dialog is
		// shown.
		if(focalObjectPrefabName != string.Empty){
			def.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];
		}
		
		
		return def;
	}
	
	
	
	public static ModalDialogDefinition GetNew_Simple2Button(string headerText, string bodyText, string actionButtonText, bool obscureScreen, System.Action actionButtonCallback)
	{
		// This five-argument form fixes the second button to the localized Cancel label and
		// attaches no second callback and no closed callback. It leaves closing with an external
		// tap at its default of true and sets no focal object.
		return new ModalDialogDefinition()
		{
			m_type = ModalDialogTypeID.Simple_2Button,
			m_header = headerText,
			m_body = bodyText,
			m_button1 = actionButtonText,
			m_button2 = I2.Loc.ScriptLocalization.Script.Button_Cancel,
			m_obscureScreen = obscureScreen,
			m_callback1 = actionButtonCallback
		};
	}
	
	
	
	public static ModalDialogDefinition GetNew_Simple2Button(string headerText, string bodyText,
	                                                         string greenButtonText,
	                                                         string redButtonText,
	                                                         System.Action greenButtonCallback,
	                                                         System.Action redButtonCallback,
	                                                         System.Action closedCallback,
	                                                         bool closeWithExternalTap,
	                                                         bool obscureScreen)
	{
		// Same as the five-argument form, except that the caller supplies both labels, both button
		// callbacks, the closed callback and the external-tap flag.
		return new ModalDialogDefinition()
		{
			m_type = ModalDialogTypeID.Simple_2Button,
			m_header = headerText,
			m_body = bodyText,
			m_button1 = greenButtonText,
			m_button2 = redButtonText,
			m_obscureScreen = obscureScreen,
			m_closeWithExternalTap = closeWithExternalTap,
			m_callback1 = greenButtonCallback,
			m_callback2 = redButtonCallback,
			m_closedCallback = closedCallback
		};
	}	
	
	
	
	
	
	
	
	
	
	
	/// <summary>
	/// This overload matches the nine-argument one and adds an optional focal object and its
	/// spinning rays.
	/// </summary>
	public static ModalDialogDefinition GetNew_Simple2Button(	string headerText,
	                                                         string bodyText,
	                                                         string greenButtonText,
	                                                         string redButtonText,
	                                                         System.Action greenButtonCallback,
	                                                         System.Action redButtonCallback,
	                                                         System.Action	closedCallback,
	                                                         bool closeWithExternalTap,
	                                                         bool obscureScreen,
	                                                         string focalObjectPrefabName,
	                                                         bool showSpinningRaysForFocalObject)
	{
		// Create new def.
		ModalDialogDefinition def = new ModalDialogDefinition();
		def.m_type = ModalDialogTypeID.Simple_2Button;
		def.m_header = headerText;
		def.m_body = bodyText;
		def.m_button1 = greenButtonText;
		def.m_button2 = redButtonText;
		def.m_obscureScreen = obscureScreen;
		def.m_closeWithExternalTap = closeWithExternalTap;
		def.m_callback1 = greenButtonCallback;
		def.m_callback2 = redButtonCallback;
		def.m_closedCallback = closedCallback;
		def.m_showRaysForFocalObj = showSpinningRaysForFocalObject;
		
		if(focalObjectPrefabName != string.Empty)
		{
			def.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];
		}
		
		return def;
	}
	
	
	
	
	public static ModalDialogDefinition GetNew_PurchaseConfirmation(string headerText,
																	string bodyText,
																	CurrencyID currencyType,
																	int cost,
																	bool obscureScreen,
																	string focalObjectPrefabName,
																	bool showSpinningRaysForFocalObject,
																	System.Action event_playerConfimred,
																	System.Action event_cancelled)
	{
		// Only premium currency is blocked in child mode. In that case the returned one-button
		// notice carries none of the given callbacks, so neither the confirm nor the cancel
		// handler ever runs. Purchases in other currencies still build a normal confirmation.
		if(currencyType == CurrencyID.Premium && Game.ChildModeOn){
			return GetNew_Simple1Button(ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
		}


		// Create new def.
		ModalDialogDefinition def = new ModalDialogDefinition();
		def.m_type = ModalDialogTypeID.PurchaseConfirmation;
		def.m_header = headerText;
		def.m_body = bodyText;
		def.m_obscureScreen = obscureScreen;
		def.m_callback1 = event_playerConfimred;
		def.m_callback2 = event_cancelled;
		def.m_currencyType = currencyType;
		def.m_cost = cost;
		def.m_showRaysForFocalObj = showSpinningRaysForFocalObject;
		
		if(focalObjectPrefabName != string.Empty)
		{
			def.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];
		}
		
		return def;
	}


	public static ModalDialogDefinition GetNew_StarterPackPurchaseConfirmation(string headerText,
																	string bodyText,
																	string localizedCost,
																	bool obscureScreen,
																	string focalObjectPrefabName,
																	bool showSpinningRaysForFocalObject,
																	System.Action event_playerConfirmed,
																	System.Action event_playerCancelled)
	{
		// Starter packs have no currency check here, so child mode always replaces this dialog
		// with the same notice and drops both callbacks.
		if(Game.ChildModeOn){
			return GetNew_Simple1Button(ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Title, ScriptLocalization.Script.Dialog_PurchaseFail_ChildMode_Body);
		}

		// Create new def.
		ModalDialogDefinition def = new ModalDialogDefinition();
		def.m_type = ModalDialogTypeID.StarterPackPurchaseConfirmation;
		def.m_header = headerText;
		def.m_body = bodyText;
		def.m_obscureScreen = obscureScreen;
		def.m_callback1 = event_playerConfirmed;
		def.m_callback2 = event_playerCancelled;
		// The price is shown through m_localizedCost, so no in-game currency is attached to the
		// dialog.
		def.m_currencyType = CurrencyID.NONE;
		def.m_localizedCost = localizedCost;
		def.m_showRaysForFocalObj = showSpinningRaysForFocalObject;
		
		if(focalObjectPrefabName != string.Empty)
		{
			def.m_focalObjDef = MatchObjectDefinition.Definitions[focalObjectPrefabName];
		}
		
		return def;
	}


	
	/// <summary>
	/// Returns the GameObject created by the chosen component, or null when the type matches none
	/// of the four branches.
	/// </summary>
	public GameObject ShowModal()
	{
		if(m_type == ModalDialogTypeID.Simple_1Button)
		{
			return Component_NGUI_ModalDialog1ButtonPlain.ShowNewModal(m_header,
			                                                           m_body,
			                                                           m_button1,
			                                                           m_obscureScreen,
			                                                           m_focalObjDef,
			                                                           m_showRaysForFocalObj,
			                                                           m_closedCallback,
			                                                           m_callback1,
			                                                           m_callback2);
		}
		else if(m_type == ModalDialogTypeID.Simple_2Button)
		{
			// The two-button component takes its arguments in a different order from the
			// one-button call: the closed callback comes after both button callbacks, and the
			// external-tap flag comes before the focal object.
			return Component_NGUI_ModalDialog2ButtonPlain.ShowNewModal(m_header, m_body, m_button1, m_button2, m_obscureScreen, m_callback1, m_callback2, m_closedCallback, m_closeWithExternalTap, m_focalObjDef, m_showRaysForFocalObj);
		}
		else if(m_type == ModalDialogTypeID.PurchaseConfirmation)
		{
			// The purchase component receives currency and cost but no closed callback, so only
			// confirm or cancel can notify the caller.
			return Component_NGUI_ModalConfirmPurchase.ShowNewModal(m_header, m_body, m_currencyType, m_cost, m_obscureScreen,
			                                                        m_focalObjDef, m_showRaysForFocalObj, m_callback1, m_callback2);
		}
		else if(m_type == ModalDialogTypeID.StarterPackPurchaseConfirmation)
		{
			return Component_NGUI_ModalConfirmStarterPackPurchase.ShowNewModal(m_header,  m_body, m_localizedCost, m_obscureScreen,
			                                                        m_focalObjDef, m_showRaysForFocalObj, m_callback1, m_callback2);
		}else
		{
			// Reached, for example, by a definition made with the public parameterless constructor
			// whose type was never set to one of the handled kinds. The error is reported, and the
			// method then falls through to return null.
			GuiManager.ErrorMessage("Unhandled Modal Definition Type: " + m_type);
		}
		
		return null;
	}
}
