// Stand-in for Unity: Input; the headless player has no keys, no mouse and no touches, and lies flat on the table.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		public static Vector3 acceleration
		{
			get { return new Vector3(0f, 0f, -1f); }
		}

		public static Vector3 mousePosition
		{
			get { return Vector3.zero; }
		}

		public static int touchCount
		{
			get { return 0; }
		}

		public static bool GetMouseButton(int button)
		{
			return false;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}
	}
}
