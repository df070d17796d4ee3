// Stand-in for NGUI: UIButton; a tap (NGUI's OnClick message) runs its onClick delegates while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public Color defaultColor { get; set; } = Color.white;

	/// <summary>Whether the button takes taps: enabled, and its collider (where it has one) enabled.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled)
				return false;
			BoxCollider box = GetComponent<BoxCollider>();
			if (box != null)
				return box.enabled;
			Collider2D box2D = GetComponent<Collider2D>();
			return box2D == null || box2D.enabled;
		}
		set
		{
			BoxCollider box = GetComponent<BoxCollider>();
			Collider2D box2D = GetComponent<Collider2D>();
			if (box != null)
				box.enabled = value;
			else if (box2D != null)
				box2D.enabled = value;
			else
				enabled = value;
		}
	}

	void OnClick()
	{
		if (isEnabled)
			EventDelegate.Execute(onClick);
	}
}
