// Stand-in for Unity: GUILayout, the immediate-mode GUI; nothing is drawn and nothing is ever pressed.
namespace UnityEngine
{
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		public static string TextArea(string text)
		{
			return text;
		}

		public static bool Button(string text)
		{
			return false;
		}
	}
}
