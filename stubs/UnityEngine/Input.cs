// Stand-in for Unity: Input; the headless player has no keys and lies flat on the table.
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

		public static bool GetKeyUp(KeyCode key)
		{
			return false;
		}
	}
}
