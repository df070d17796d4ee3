/*
 * Two-state button that swaps between on and off sprites and sets its label from a localization
 * key for each state. Presses toggle the state only when ToggleOnPress is set, while Turn, TurnOn
 * and TurnOff always apply.
 */
using UnityEngine;
using I2.Loc;

public class ToggleButton : MonoBehaviour 
{
	public bool				 ToggleOnPress = true;
	public GameObject		 m_buttonSpriteOn;
	public GameObject		 m_buttonSpriteOff;
	public UILabel			 m_text;
	public string 			 OnText;
	public string 			 OffText;
	public bool               ShowElipsisAfterText;
	
	/// <summary>
	/// Starts off, but sprites and label stay as set up until a Turn call.
	/// </summary>
	private bool m_isOn = false;

	public bool isOn
	{
		get { return m_isOn;}
	}

	public bool Off
	{
		get { return !m_isOn; }
	}

	public void Event_ToggledByUIButton()
	{
		if ( !ToggleOnPress )
			return;
		
		if ( m_isOn == true )
			TurnOff();
		else
			TurnOn();
	}
	
	public void Turn( bool turnOn)
	{
		if ( turnOn )
			TurnOn();
		else
			TurnOff();
	}
	
	public void TurnOn()
	{
		m_buttonSpriteOff.SetActive(false);
		m_buttonSpriteOn.SetActive(true);
		// OnText is a localization key, and the ellipsis is added after the translated text.
		m_text.text = ScriptLocalization.Get( OnText );
        if (ShowElipsisAfterText)
            m_text.text += "...";
		m_isOn = true;
	}
	
	public void TurnOff()
	{
		m_buttonSpriteOff.SetActive(true);
		m_buttonSpriteOn.SetActive(false);
		m_text.text = ScriptLocalization.Get( OffText );
        if (ShowElipsisAfterText)
            m_text.text += "...";
		m_isOn = false;
	}
}
