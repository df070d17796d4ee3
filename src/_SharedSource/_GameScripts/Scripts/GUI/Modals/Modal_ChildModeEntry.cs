/*
 * Shows whether child mode is on and offers a button to change it. The texts are refreshed each
 * time the modal is enabled. Toggle hides this modal and shows the code-entry modal's transition,
 * while Close only hides this one.
 */
using System;
using UnityEngine;

using BrataRen.MergeDragons;
using I2.Loc;

public class Modal_ChildModeEntry : MonoBehaviour
{
	public Component_NGUI_UITransition m_transitioner;
	public UILabel m_currentSettingLabel;
	public UILabel m_toggleButtonText;
	public Component_NGUI_UITransition m_childModeToggleTransitioner;

	private void OnEnable()
	{
		SetInfo();
	}

	private void SetInfo()
	{
		// The localized On or Off word is wrapped in dashes and substituted for {0} in the
		// current-setting text.
		string on = Game.ChildModeOn ? "- " + ScriptLocalization.Script.On + " -" : "- " + ScriptLocalization.Script.Off + " -";
		string curSettingText = ScriptLocalization.Script.ChildMode_CurrentSetting;
		m_currentSettingLabel.text = curSettingText.Replace("{0}", on);

		m_toggleButtonText.text = Game.ChildModeOn ? ScriptLocalization.Script.Button_Disable : ScriptLocalization.Script.Button_Enable;
	}

	public void TogglePressed()
	{
		m_transitioner.Hide();
		m_childModeToggleTransitioner.Show();
	}

	public void ClosePressed()
	{
		m_transitioner.Hide();
	}
}
