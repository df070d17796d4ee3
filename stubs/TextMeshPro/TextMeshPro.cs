// Stand-in for TextMeshPro: TMPro.TextMeshPro, a text renderer; keeps the text it is set to (nothing is drawn).
using UnityEngine;

namespace TMPro
{
	public class TextMeshPro : MonoBehaviour
	{
		public string text { get; set; } = "";
	}
}
