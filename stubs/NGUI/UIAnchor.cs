// Stand-in for NGUI: UIAnchor, which keeps its object on a side of a container (here: its centre).
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Center
	}

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;

	void Update()
	{
		if (container == null)
			return;
		Vector3 position = container.transform.position;
		position.z = transform.position.z;
		transform.position = position;
	}
}
