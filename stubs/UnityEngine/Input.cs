// Stand-in for Unity: Input; the headless player lies flat on the table, and its one finger and its keys are the start's
// commands: the finger down at a screen pixel, moved and lifted, and a key let go for one frame.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public static class Input
	{
		static bool s_FingerDown;
		static Vector3 s_FingerPosition;
		static KeyCode s_KeyUp;

		public static Vector3 acceleration
		{
			get { return new Vector3(0f, 0f, -1f); }
		}

		/// <summary>Where the finger is, or was last.</summary>
		public static Vector3 mousePosition
		{
			get { return s_FingerPosition; }
		}

		public static int touchCount
		{
			get { return s_FingerDown ? 1 : 0; }
		}

		public static bool GetMouseButton(int button)
		{
			return button == 0 && s_FingerDown;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return key != KeyCode.None && key == s_KeyUp;
		}

		/// <summary>The finger put down on the screen, or moved, at the pixel (origin bottom left).</summary>
		public static void PutFingerAt(Vector3 position)
		{
			s_FingerDown = true;
			s_FingerPosition = position;
		}

		public static void LiftFinger()
		{
			s_FingerDown = false;
		}

		/// <summary>The key let go: GetKeyUp gives it until the frame ends.</summary>
		public static void ReleaseKey(KeyCode key)
		{
			s_KeyUp = key;
		}

		internal static void EndFrame()
		{
			s_KeyUp = KeyCode.None;
		}

		internal static void Reset()
		{
			s_FingerDown = false;
			s_FingerPosition = Vector3.zero;
			s_KeyUp = KeyCode.None;
		}
	}
}
