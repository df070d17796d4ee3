// Stand-in for NGUI: UIDragScrollView, on an item that drags the scroll view it lies in.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void OnEnable()
	{
		if (scrollView == null)
			scrollView = GetComponentInParent<UIScrollView>();
	}
}
