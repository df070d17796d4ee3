/*
 * Shows an event entry dialog in one of two modes. A teaser has a countdown and an Okay button
 * that just closes the dialog, and a live event has a Play button that runs the enter-level
 * callback. Show stores the mode and both callbacks for the button handlers to read later.
 */
using BrataRen.MergeDragons;
using System;
using UnityEngine;

public class Modal_EventEntry : MonoBehaviour
{

	public UILabel titleLabel;
	public UILabel descriptionLabel;
	public UILabel buttonLabel;
	public UILabel timeLabel;
	public GameObject timeContainer;
	public UILabel EventDescription;
	public UISprite TeaserImage;
	public Component_NGUI_UITransition m_transitioner = null;

	bool isTeaser;
	System.Action cancelCallback;
	System.Action enterLevelCallback;

	public void Show(string eventName, bool isTeaser, string timeRemaining, System.Action enterLevelCallback, System.Action cancelCallback, string spriteName)
	{
		this.isTeaser = isTeaser;
		this.cancelCallback = cancelCallback;
		this.enterLevelCallback = enterLevelCallback;

		m_transitioner.Show();

		titleLabel.text = string.Format(I2.Loc.ScriptLocalization.Script.Event_Title, eventName);
		EventDescription.text = string.Format(I2.Loc.ScriptLocalization.Script.Thanksgiving_Event_Pre_Event_Popup_Desc, eventName);
		// The teaser image comes from the sprite name the caller passes, in both modes.
		TeaserImage.spriteName = spriteName;

		if (isTeaser)
		{
			timeContainer.SetActive(true);
			timeLabel.text = timeRemaining;
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Button_Okay;
		}
		else
		{
			timeContainer.SetActive(false);
			buttonLabel.text = I2.Loc.ScriptLocalization.Script.Level_Play;
		}
	}

	public void Hide()
	{
		m_transitioner.Hide();
	}

	public void OnAffirmativeButtonClick()
	{
		// In live mode this does not hide the dialog; it only invokes the enter-level callback
		// when one was given.
		if(isTeaser)
		{
			Hide();
		}
		else if(enterLevelCallback != null)
		{
			enterLevelCallback.Invoke();
		}
	}
	
	public void OnCancelClick()
	{
		// Both modes hide the dialog; only live mode then invokes the cancel callback, after
		// hiding.
		if(isTeaser)
		{
			Hide();
		}
		else
		{
			Hide();

			if(cancelCallback != null)
			{
				cancelCallback.Invoke();
			}
		}
	}
}
