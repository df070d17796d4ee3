// Stand-in for NGUI: UIPopupList, a list of items of which one is chosen; runs its onChange delegates, with current set to it, when the choice changes.
using System.Collections.Generic;
using UnityEngine;

public class UIPopupList : MonoBehaviour
{
	/// <summary>The popup list whose onChange delegates are running.</summary>
	public static UIPopupList current;

	public List<string> items = new List<string>();

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string m_SelectedItem;

	public string value
	{
		get { return m_SelectedItem; }
		set
		{
			if (m_SelectedItem == value)
				return;
			m_SelectedItem = value;
			if (value == null)
				return;
			UIPopupList previous = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = previous;
		}
	}
}
