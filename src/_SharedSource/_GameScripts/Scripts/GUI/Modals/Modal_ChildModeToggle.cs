/*
 * Puts switching child mode behind a four-digit code that is shown as localized number words and
 * must be typed in. On every enable it fills the shared digit-word table once, sets the texts for
 * the direction of the switch and issues a new code. TryEnterValidCode compares the typed digits
 * with m_code. A match hides the modal and flips Game.ChildModeOn, then updates the premium
 * button, shows a confirmation modal, tracks the change and plays a sound. A mismatch issues a new
 * code, empties the input and shows the incorrect-code message.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using BrataRen.MergeDragons;
using I2.Loc;

public class Modal_ChildModeToggle : MonoBehaviour
{
	public Component_NGUI_UITransition m_transitioner;
	public UILabel m_headerLabel;
	public UILabel m_bodyLabel;
	public UILabel m_codeLabel;
	public UIInput m_input;

	/// <summary>
	/// Holds the current code as a digit string such as "4072".
	/// </summary>
	private string m_code = "-1";
	/// <summary>
	/// Static, so every instance shares one table, and it is filled only when first found null.
	/// </summary>
	private static Dictionary<int, string> Digits = null;

	private void OnEnable()
	{
		if(Digits == null)
			InitDigits();
		SetInfo();
	}

	private void InitDigits()
	{
		Digits = new Dictionary<int, string>()
		{
			{ 1, ScriptLocalization.Script.Number_1 },
			{ 2, ScriptLocalization.Script.Number_2 },
			{ 3, ScriptLocalization.Script.Number_3 },
			{ 4, ScriptLocalization.Script.Number_4 },
			{ 5, ScriptLocalization.Script.Number_5 },
			{ 6, ScriptLocalization.Script.Number_6 },
			{ 7, ScriptLocalization.Script.Number_7 },
			{ 8, ScriptLocalization.Script.Number_8 },
			{ 9, ScriptLocalization.Script.Number_9 },
			{ 0, ScriptLocalization.Script.Number_0 },
		};
	}

	private void SetInfo()
	{
		m_bodyLabel.text = Game.ChildModeOn ? ScriptLocalization.Script.Dialog_ChildMode_Directions_Disable : ScriptLocalization.Script.Dialog_ChildMode_Directions_Enable;
		m_headerLabel.text = Game.ChildModeOn ? ScriptLocalization.Script.ChildMode_Disable : ScriptLocalization.Script.ChildMode_Enable;
		// A fresh code is issued every time the modal is enabled.
		GenerateNewCode();
	}

	private void GenerateNewCode()
	{
		// Bounds are 0 and Digits.Count - 1, that is 0 and 9. Each result is used both as a digit
		// of m_code and as the key for its word in Digits.
		int i0 = Globals.RandomInt(0, Digits.Count - 1);
		int i1 = Globals.RandomInt(0, Digits.Count - 1);
		int i2 = Globals.RandomInt(0, Digits.Count - 1);
		int i3 = Globals.RandomInt(0, Digits.Count - 1);
		// For draws 4, 0, 7, 2, m_code becomes "4072" and the label shows the four number words
		// separated by spaces.
		m_code = i0.ToString() + i1.ToString() + i2.ToString() + i3.ToString();

		m_codeLabel.text = Digits[i0] + " " + Digits[i1] + " " + Digits[i2] + " " + Digits[i3];
	}

	public void TryEnterValidCode()
	{
		// Reads the input's label text and strips spaces, so typing "4 0 7 2" matches "4072".
		string text = m_input.label.text.Replace(" ", string.Empty);

		if(text == m_code)	{ ValidCodeEntered(); }
		else				{ InvalidCodeEntered(); }
	}

	private void ValidCodeEntered()
	{
		m_transitioner.Hide();

		// The direction of the switch depends only on the current setting.
		if(Game.ChildModeOn)	{ DisableChildMode(); }
		else					{ EnableChildMode(); }
	}

	private void DisableChildMode()
	{
		Game.ChildModeOn = false;
        Singleton<Component_NGUI_PremiumPurchaseButton>.Instance.UpdateStatusForCurrentChildMode();
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_DisableChildMode_Title, ScriptLocalization.Script.Dialog_DisableChildMode_Body);
		Track.SettingChanged("Child Mode", false);
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOn, 1f);
	}

	private void EnableChildMode()
	{
		Game.ChildModeOn = true;
        Singleton<Component_NGUI_PremiumPurchaseButton>.Instance.UpdateStatusForCurrentChildMode();
		GuiManager.ShowModal_1Button(ScriptLocalization.Script.Dialog_EnableChildMode_Title, ScriptLocalization.Script.Dialog_EnableChildMode_Body);
		Track.SettingChanged("Child Mode", true);
		Singleton<AudioManager>.Instance.Play(Singleton<AudioManager>.Instance.SFX_OptionToggleOff, 1f);
	}

	private void InvalidCodeEntered()
	{
		// Each wrong attempt replaces the code, so the old code cannot be retried.
		GenerateNewCode();
		m_input.value = string.Empty;
		m_bodyLabel.text = ScriptLocalization.Script.ChildMode_IncorrectCode;
	}

	public void ClosePressed()
	{
		m_transitioner.Hide();
	}
}
