/*
 * Holds the confirm and cancel callbacks set by Init and invokes the matching one when its button
 * is clicked; an unset callback does nothing.
 */
using System;
using UnityEngine;

public class Component_NGUI_GenericPopup : MonoBehaviour
{
	
	private Action onConfirm;
	private Action onCancel;
	
	public void Init(Action onConfirm, Action onCancel)
	{
		this.onConfirm = onConfirm;
		this.onCancel = onCancel;
	}
	
	public void OnConfirmClicked()
	{
		if(onConfirm != null)
		{
			onConfirm();
		}
	}
	
	public void OnCancelClicked()
	{
		if(onCancel != null)
		{
			onCancel();
		}
	}
}
