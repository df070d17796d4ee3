// Stand-in for NGUI: UIButtonScale, which scales its target while its button is hovered or pressed (nothing is pressed or drawn here).
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
}
