// Stand-in for NGUI: UIPanel, which holds widgets and clips them to a region; keeps the offset of its clipping region (nothing is drawn).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset { get; set; }
}
