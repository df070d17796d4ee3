// Stand-in for NGUI: UIPanel, which holds widgets and clips them to a region; keeps the offset of its clipping region; its widgets draw from render queue 3000 (nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	/// <summary>The render queue its widgets are drawn from.</summary>
	internal const int k_StartingRenderQueue = 3000;

	public Vector2 clipOffset { get; set; }
}
