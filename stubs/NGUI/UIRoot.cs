// Stand-in for NGUI: UIRoot, the root of the user interface, with the UI camera below it.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
