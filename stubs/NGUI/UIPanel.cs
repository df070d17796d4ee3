// Stand-in for NGUI: UIPanel, which holds widgets and clips them to a region; keeps the offset of its clipping region and the render queue it draws from (nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	internal const int k_DefaultStartingRenderQueue = 3000;

	public Vector2 clipOffset { get; set; }

	/// <summary>The render queue its widgets are drawn from.</summary>
	public int startingRenderQueue { get; set; } = k_DefaultStartingRenderQueue;
}
