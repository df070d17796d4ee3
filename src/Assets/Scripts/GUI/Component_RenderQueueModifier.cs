using UnityEngine;

/// <summary>
/// Draws the renderers of this object (particles, drawn object icons) just in front of or just behind an NGUI widget,
/// by giving their materials the render queue next to the widget's.
/// </summary>
public class Component_RenderQueueModifier : MonoBehaviour
{
	// NGUI panels draw their widgets from this render queue on.
	const int k_NGUI_StartingRenderQueue = 3000;

	/// <summary>
	/// Puts this object's renderers in front of or behind the widget.
	/// </summary>
	public void Init(UIWidget target, RenderQueueModifierID type)
	{
		int renderQueue = type == RenderQueueModifierID.FRONT ? k_NGUI_StartingRenderQueue + 1 : k_NGUI_StartingRenderQueue - 1;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.material != null)
			{
				renderer.material.renderQueue = renderQueue;
			}
		}
	}
}
