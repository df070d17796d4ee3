/*
 * Dismisses the panel it sits on when back or Escape is pressed, or when a main-action press lands
 * outside it, ignoring input for 0.2 seconds after each enable. While enabled it counts as one
 * back-button handler in the shared game count, and it drops that count on disable without going
 * below zero. Hiding calls the optional callback, then the sibling transition's Hide or, if there
 * is none, deactivates the object.
 */
using UnityEngine;
using System;


public class Component_NGUI_CloseWithExternalTap : MonoBehaviour
{
	private Component_NGUI_UITransition m_uiTransition;
	public Action Event_ToCallWhenHideIsActivated;
	private Timer m_delayTimer = new Timer(0.2f);
	
	void OnEnable()
	{
		Game.NumAndroidBackButtonHandlersShowing++;
		
		m_delayTimer.Reset();
		
		m_uiTransition = GetComponent<Component_NGUI_UITransition>();
	}
	
	void OnDisable()
	{
		if(Game.NumAndroidBackButtonHandlersShowing > 0)
		{
			Game.NumAndroidBackButtonHandlersShowing--;
		}
	}
	
	void Update()
	{
		if(m_delayTimer.Going)
		{
			m_delayTimer.Update(Time.deltaTime);
			return;	
		}
		
		if( Game.AndroidBackButtonOrESCPressed() )
		{
			ConsoleCommands.TEST_SimulateAndroidBackButtonPress = false;
			Hide();
			return;
		}
		
		if(InputManager.InputJustPressed(KeyInputID.MainAction) == false)
		{
			return;	
		}
		
		GameObject tmpObject = InputManager.NGUI_TouchedObject;
		// A press that touched no NGUI object counts as outside the panel.
		if(tmpObject == null)
		{
			Hide();
			return;
		}
		
		if(false == tmpObject.transform.IsChildOf(this.transform))
		{
			if(tmpObject.GetComponent<Component_NGUI_IsModal>() != null || 
				(tmpObject.transform.parent != null && tmpObject.transform.parent.gameObject.GetComponent<Component_NGUI_IsModal>() != null) )
			{
				//Short circuit; if we touched away from this and touched another active modal.
				return;
			}
			Hide();
			return;
		}
		
	}
	
	void Hide()
	{
		if(Event_ToCallWhenHideIsActivated != null)
		{
			Event_ToCallWhenHideIsActivated();
		}
		if(m_uiTransition != null)
		{
			m_uiTransition.Hide();
		}
		else
		{
			gameObject.SetActive(false);
		}
	}
}
