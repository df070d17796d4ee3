// Stand-in for NGUI: UIInput, a text field; its label shows the value typed, or the default text while it is empty; a submit runs its onSubmit delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public UILabel label;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string m_Value = "";
	string m_DefaultText = "";

	public string value
	{
		get { return m_Value; }
		set
		{
			m_Value = value ?? "";
			UpdateLabel();
		}
	}

	public string defaultText
	{
		get { return m_DefaultText; }
		set
		{
			m_DefaultText = value ?? "";
			UpdateLabel();
		}
	}

	void UpdateLabel()
	{
		if (label != null)
			label.text = m_Value.Length > 0 ? m_Value : m_DefaultText;
	}

	/// <summary>The keyboard's done key: the typed text is submitted.</summary>
	public void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}
