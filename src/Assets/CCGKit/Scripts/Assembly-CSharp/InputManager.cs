using UnityEngine;

/// <summary>
/// The player's pointer, read in one place for the whole game: the mouse, or the first finger on a touch screen
/// (which Unity reports as the mouse). Positions are given in screen pixels, in percent of the screen and in world space.
/// Once the frame's input is known, the object mover runs from here.
/// </summary>
public static class InputManager
{
	// Statics
	//================================
	public static int m_fingerCount = 0;

	private static bool s_mainActionDownLastFrame = false;
	private static bool s_nguiHasPriority = false;

#region Position
	public static int MouseFingerX { get { return (int)Input.mousePosition.x; } }
	public static int MouseFingerY { get { return (int)Input.mousePosition.y; } }
	public static Vector2 MouseFingerPosition { get { return new Vector2(MouseFingerX, MouseFingerY); } }

	public static float MouseFingerXPercent { get { return (float)MouseFingerX / Screen.width; } }
	public static float MouseFingerYPercent { get { return (float)MouseFingerY / Screen.height; } }

	public static Vector3 MouseFingerPositionWorldSpace
	{
		get { return CameraManager.Camera.ScreenToWorldPoint(new Vector3(MouseFingerX, MouseFingerY, 0)); }
	}

	/// <summary>
	/// A distance on the screen, in pixels, as inches on the device.
	/// </summary>
	public static float ScreenToInches(float screenPixels)
	{
		return screenPixels / Screen.dpi;
	}
#endregion

#region Pressed State
	public static bool IsDown(KeyInputID key)
	{
		if(key == KeyInputID.MainAction)
		{ return Input.GetMouseButton(0); }

		GuiManager.ErrorMessage("Unhandled key input in InputManager: " + key);
		return false;
	}

	/// <summary>
	/// Down this frame, but not the frame before.
	/// </summary>
	public static bool InputJustPressed(KeyInputID key)
	{
		return IsDown(key) && s_mainActionDownLastFrame == false;
	}

	public static bool MainActionDown { get { return IsDown(KeyInputID.MainAction); } }
#endregion

#region Under the Cursor
	public static DrawnObject ObjectUnderCursor
	{
		get { return Globals.GetObjectUnderScreenPoint(MouseFingerX, MouseFingerY); }
	}

	public static Cell CellUnderCursor
	{
		get
		{
			if(Game.InLevelOrHome == false)
			{ return null; }

			Vector3 worldPoint = MouseFingerPositionWorldSpace;
			return Singleton<Board>.Instance.GetCell(worldPoint.x, worldPoint.y);
		}
	}

	/// <summary>
	/// True while the touch under way began on an NGUI widget: the NGUI layer then has the input, not the board.
	/// </summary>
	public static bool NGUI_HasPriority { get { return s_nguiHasPriority; } }

	/// <summary>
	/// The NGUI widget (the object holding its collider) under the pointer, the uppermost where several overlap; null if none.
	/// </summary>
	public static GameObject NGUI_TouchedObject
	{
		get
		{
			Vector3 uiPoint = GuiManager.UICamera.ScreenToWorldPoint(new Vector3(MouseFingerX, MouseFingerY, 0));

			GameObject touched = null;
			int touchedDepth = -1;
			foreach(BoxCollider box in GuiManager.UIRoot.GetComponentsInChildren<BoxCollider>())
			{
				if(box.enabled == false)
				{ continue; }

				Vector3 scale = box.transform.lossyScale;
				Vector3 center = box.transform.position;
				if(Mathf.Abs(uiPoint.x - center.x) > box.size.x * scale.x / 2f || Mathf.Abs(uiPoint.y - center.y) > box.size.y * scale.y / 2f)
				{ continue; }

				// Children draw over their parents.
				int depth = 0;
				for(Transform parent = box.transform.parent; parent != null; parent = parent.parent)
				{ depth++; }

				if(depth > touchedDepth)
				{
					touched = box.gameObject;
					touchedDepth = depth;
				}
			}
			return touched;
		}
	}
#endregion

#region Updates
	public static void LateUpdate_Custom()
	{
		m_fingerCount = Input.touchCount;

		if(InputJustPressed(KeyInputID.MainAction))
		{
			s_nguiHasPriority = NGUI_TouchedObject != null;
		}
		else if(IsDown(KeyInputID.MainAction) == false)
		{
			s_nguiHasPriority = false;
		}

		MasterObjectMover.Instance.LateUpdate_Custom();
	}

	/// <summary>
	/// Called at the very end of the frame: what is down now was down "last frame" from the next frame on.
	/// </summary>
	public static void FinalUpdate()
	{
		s_mainActionDownLastFrame = IsDown(KeyInputID.MainAction);
	}
#endregion
}
