using UnityEngine;

/// <summary>
/// Draws the renderers of this object (particles, drawn object icons) just in front of or just behind an NGUI widget,
/// by giving their materials the render queue next to the widget's.
/// </summary>
public class Component_RenderQueueModifier : MonoBehaviour
{
	/// <summary>
	/// Puts this object's renderers in front of or behind the widget.
	/// </summary>
	public void Init(UIWidget target, RenderQueueModifierID type)
	{
		int widgetRenderQueue = target.drawCall.renderQueue;
		int renderQueue = type == RenderQueueModifierID.FRONT ? widgetRenderQueue + 1 : widgetRenderQueue - 1;
		foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
		{
			if (renderer.material != null)
			{
				renderer.material.renderQueue = renderQueue;
			}
		}
	}
}
