// Stand-in for NGUI: UIWidget, the base of the widgets; keeps its colour, alpha, size and anchors, and follows its anchors' targets (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	/// <summary>One side's anchor: the target it follows, and where on it, as a fraction of the target's size plus pixels.</summary>
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;

		internal UIWidget m_Rect;

		public AnchorPoint(float relative)
		{
			this.relative = relative;
		}

		public void Set(float relative, float absolute)
		{
			this.relative = relative;
			this.absolute = Mathf.FloorToInt(absolute + 0.5f);
		}

		public void Set(Transform target, float relative, float absolute)
		{
			this.target = target;
			Set(relative, absolute);
		}

		/// <summary>Where the anchor lies along one axis: on the target widget's edges, or on the target itself when it is no widget.</summary>
		internal float Position(bool horizontal)
		{
			Vector3 centre = target.position;
			float along = horizontal ? centre.x : centre.y;
			if (m_Rect == null)
				return along + absolute;
			float size = horizontal ? m_Rect.width : m_Rect.height;
			return along - size * 0.5f + size * relative + absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public Color color { get; set; } = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	/// <summary>The widget's place in its panel's drawing order: deeper widgets draw in front.</summary>
	public int depth { get; set; }

	/// <summary>The draw call the widget is drawn in: its panel's first render queue, then one a step of depth.</summary>
	public UIDrawCall drawCall
	{
		get
		{
			return new UIDrawCall { renderQueue = UIPanel.k_StartingRenderQueue + depth };
		}
	}

	public int width { get; set; } = 100;

	public int height { get; set; } = 100;

	/// <summary>Finds the widgets the anchors' targets carry.</summary>
	public void ResetAnchors()
	{
		foreach (AnchorPoint anchor in new[] { leftAnchor, rightAnchor, bottomAnchor, topAnchor })
			anchor.m_Rect = anchor.target != null ? anchor.target.GetComponent<UIWidget>() : null;
	}

	/// <summary>Sizes and places the widget (centred on its position) between the sides its anchors point at.</summary>
	public void UpdateAnchors()
	{
		Vector3 position = transform.position;
		if (leftAnchor.target != null && rightAnchor.target != null)
		{
			float left = leftAnchor.Position(true);
			float right = rightAnchor.Position(true);
			width = Mathf.RoundToInt(right - left);
			position.x = (left + right) * 0.5f;
		}
		if (bottomAnchor.target != null && topAnchor.target != null)
		{
			float bottom = bottomAnchor.Position(false);
			float top = topAnchor.Position(false);
			height = Mathf.RoundToInt(top - bottom);
			position.y = (bottom + top) * 0.5f;
		}
		transform.position = position;
	}
}
