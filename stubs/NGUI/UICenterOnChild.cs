// Stand-in for NGUI: UICenterOnChild, which scrolls its scroll view until a child is at the middle of the panel's clipping region.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	/// <summary>Moves the scroll view's panel so that the target sits at the centre of its clipping region, which stays where it is on screen.</summary>
	public void CenterOn(Transform target)
	{
		UIScrollView scrollView = GetComponentInParent<UIScrollView>();
		if (scrollView == null || scrollView.panel == null || target == null)
			return;
		UIPanel panel = scrollView.panel;
		Vector3 offset = panel.transform.InverseTransformPoint(target.position);
		offset.x -= panel.clipOffset.x;
		offset.y -= panel.clipOffset.y;
		offset.z = 0f;
		panel.transform.localPosition -= offset;
		panel.clipOffset += new Vector2(offset.x, offset.y);
	}
}
