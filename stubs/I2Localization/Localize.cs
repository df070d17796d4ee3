// Stand-in for I2 Localization: I2.Loc.Localize, the component on a label that localizes it; the game only turns it off.
using UnityEngine;

namespace I2.Loc
{
	public class Localize : MonoBehaviour
	{
	}
}
