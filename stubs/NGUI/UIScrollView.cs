// Stand-in for NGUI: UIScrollView, content that is dragged inside its panel's clipping region; keeps the drag amount it is set to (nothing is drawn).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	UIPanel m_Panel;
	Vector2 m_DragAmount;

	public UIPanel panel
	{
		get
		{
			if (m_Panel == null)
				m_Panel = GetComponent<UIPanel>();
			return m_Panel;
		}
	}

	/// <summary>Scrolls to where the content's left and top (0) up to its right and bottom (1) show.</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		m_DragAmount = new Vector2(x, y);
	}
}
