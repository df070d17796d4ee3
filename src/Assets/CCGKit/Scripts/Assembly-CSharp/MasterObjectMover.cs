/*
 * Turns presses and releases of the main action into selecting, tapping, double-tapping, dragging,
 * swapping, relocating and attack commands on drawn board objects, through one lazily created
 * shared instance whose LateUpdate_Custom is called each frame. LateUpdate_Custom first runs a
 * chain of gates (NGUI priority, shops or modals, pause, camera drags, multiple fingers), then
 * dispatches on State to one handler per ObjectMovementStateID value. The handlers share the
 * active and previous objects, the tap counter and timer, the recorded click point with its offset
 * from the object's root, and the flag for a recent camera gesture. Selection records the click
 * point, so later drag checks measure distance from it; most paths end in DeselectActiveObject,
 * which resets State to None.
 */
using UnityEngine;

public class MasterObjectMover
{

	// Statics
	//================================
	// Instance bookkeeping
	private static MasterObjectMover _instance;
	
	// Statics: Instance
	// =========================
	public static MasterObjectMover Instance
	{
		// Creates the instance on first access; every later access returns that same object.
		get
		{
			if(_instance == null)
			{
				_instance = new MasterObjectMover();
			}
			return _instance;
		}
	}
	
	// Other statics
	// =========================
	private const float k_screenInchesToInitiateObjectDrag = 0.1f;
	private const bool k_SUPPRESS_SELECT_NEAR_EDGE_ON = true;
	/// <summary>
	/// Fraction of the screen on each side where presses don't select: with 0.035, both the X and Y
	/// percents must lie between 0.035 and 0.965.
	/// </summary>
	private const float k_suppressSelectWithinPercentOfScreenEdge = 0.035f;
	
#region Member Vars
	/// <summary>
	/// When true, pressing a different selectable object selects it at once; when false, the press
	/// goes through the monster and deferred-selection states first.
	/// </summary>
	public static bool MouseDownOnNewObjectAlwaysSelectsNewObject = true;
	/// <summary>
	/// Read only on release after pressing a new object; true makes that release try to swap the
	/// two objects instead of selecting the new one.
	/// </summary>
	public static bool AllowTapTapToSwapObjects = false;
	/// <summary>
	/// When true, dragging moves the root to the finger plus the recorded offset, so the object
	/// keeps its position relative to the touch point.
	/// </summary>
	private bool k_useOffsetMousePosition = true;
	public ObjectMovementStateID State;
	private Vector2 m_originalClickPoint;
	private Vector2 m_originalClickPointOffsetFromRoot; // Useful for the offsetMouse crap we're doing so that we drag at the point the user touches, not the root position.
	public DrawnObject m_activeObject;	
	/// <summary>
	/// Set only by DeselectActiveObject; if a newly selected object equals it, a quick tap can
	/// count toward a double tap.
	/// </summary>
	public DrawnObject m_previousObject;
	
	/// <summary>
	/// Counts quick taps; a double tap fires when the count reaches exactly 2 before m_tapTimer is
	/// Done.
	/// </summary>
	private int m_numTaps = 0;
	private Timer m_tapTimer = new Timer(0.6f);
	/// <summary>
	/// Set by a camera drag or a multi-finger touch; reclick states read it on release and keep the
	/// selection instead of tapping, swapping or relocating.
	/// </summary>
	private bool m_playerRecentlyDraggedOrScaled = false;
	
	/// <summary>
	/// Set when a press begins while a shop or modal is showing, and cleared on release, so that
	/// press can't act on objects after the modal closes.
	/// </summary>
	private bool m_ignoringInputUntilMouseUp = false;
#endregion

	/// <summary>
	/// Example: root drawn at screen (300,200) and clicked at (320,210) gives an offset of
	/// (-20,-10); a finger at (400,250) then yields (380,240). The cast drops any fraction.
	/// </summary>
	private int OffsetMouseX { get { return InputManager.MouseFingerX + (int)m_originalClickPointOffsetFromRoot.x; } }
	private int OffsetMouseY { get { return InputManager.MouseFingerY + (int)m_originalClickPointOffsetFromRoot.y; } }
	
	/// <summary>
	/// Drops references and resets state without calling Deselect on either object.
	/// </summary>
	public void SceneChangeCleanup()
	{
		m_activeObject = null;
		m_previousObject = null;
		m_playerRecentlyDraggedOrScaled = false;
		m_numTaps = 0;
		State = ObjectMovementStateID.None;
	}
	
	public void LateUpdate_Custom()
	{
		// NOTE: The NGUI layer is higher priority than the 2D drawn objects, because the 2D drawn objects are using non-NGUI colliders
		// to access the mouse click, so they may pass through.
		if(InputManager.NGUI_HasPriority) { return; }
		
		// Catch modalException before our logic starts performing.
		if(Game.InLevelOrHome)
		{
			// This check comes before the ignore flag is read, so while the modal is up the flag
			// is only set, never cleared.
			if(Singleton<InLevel_UIEventHandler>.Instance.IsAnyShopShowing || Game.IsModalShowingInLevel)
			{
				if(m_ignoringInputUntilMouseUp == false)
				{
					if(InputManager.IsDown(KeyInputID.MainAction))
					{
						m_ignoringInputUntilMouseUp = true;
					}
				}
				
				return; // No object movement in modal states.
			}
		}

		// Swallows the rest of a press that began under a modal until the button is seen up.
		if(m_ignoringInputUntilMouseUp)
		{
			if(InputManager.IsDown(KeyInputID.MainAction) == false)
			{
				m_ignoringInputUntilMouseUp = false;
			}
			return;
		}
		
		if(Game.IsSimulationPaused())
		{ return;}

		// The flag is set here so a release after a camera gesture is not treated as a tap or a
		// relocation.
		if(CameraManager.Instance.CameraBeingDragged() || InputManager.m_fingerCount > 1)
		{ 
			m_playerRecentlyDraggedOrScaled = true;
			return; 
		}

		// Nothing starts a selection while the camera is in its pre-drag buffer, but a selected
		// object keeps being handled.
		if(m_activeObject == null && CameraManager.Instance.CameraInPreDragBuffer())
		{ return; }
		
		if(State == ObjectMovementStateID.None)
		{
			LateUpdate_None();
			return;
		}
		else if(State == ObjectMovementStateID.ObjectSelected_MouseDown)
		{
			LateUpdate_ObjectSelected_MouseDown();
			return;		
		}
		else if(State == ObjectMovementStateID.ObjectSelected_NoMouseDown)
		{
			LateUpdate_ObjectSelected_NoMouseDown();
			return;		
		}
		else if(State == ObjectMovementStateID.ObjectSwapTriggered_MouseStillDown)
		{
			LateUpdate_ObjectSwapTriggered_MouseStillDown();
			return;		
		}
		else if(State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnSameObject)
		{
			LateUpdate_ObjectSelected_ReclickMouseDownOnSameObject();
			return;		
		}
		else if(State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNothingSelectable)
		{
			LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable();
			return;		
		}
		else if(State == ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNewSelectableObject)
		{
			LateUpdate_ObjectSelected_ReclickMouseDownOnNewSelectableObject();
			return;		
		}
		else if(State == ObjectMovementStateID.MonsterSelected_ReclickMouseDownOnNonMonster)
		{
			LateUpdate_MonsterSelected_ReclickMouseDownOnNonMonster();	
			return;
		}
		else if(State == ObjectMovementStateID.ObjectDragging)
		{
			LateUpdate_ObjectDragging();
			return;
		}
		
		// Reached only when State holds a value that none of the branches above handle.
		GuiManager.ErrorMessage("ERROR. Unhandled state in MasterObjectMover: "+State);
	}
	
	private void LateUpdate_None()
	{
		m_tapTimer.Update(Time.deltaTime);

		// The dead-land check runs whether or not an object was selected by this press.
		if(MainActionDownInsideSelectionArea())
		{
			DrawnObject objectClicked = InputManager.ObjectUnderCursor;
			if(objectClicked)
			{
				TrySelectObject(objectClicked);
			}
			
			CheckForTouchingDeadLand();
		}
	}
	
	private void CheckForTouchingDeadLand()
	{
		Cell cellUnderCursor = InputManager.CellUnderCursor;
		if(cellUnderCursor == null)
		{ return; }
		
		if(cellUnderCursor.Dead == false)
		{ return; }
		
		// The death meter is shown only in home, event or challenge areas, or when the cell's
		// death component reports immunity.
		if(Game.InAHomeArea || Game.InAnEventArea || Game.InAChallengeArea || cellUnderCursor.DeathComponent.IsImmune())
		{
			cellUnderCursor.DeathComponent.TryShowMeterFromPlayerTouch();
		}
	}
	
	public static bool MainActionDownInsideSelectionArea()
	{
		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{ return false; }

		// While scroll lock is active, the screen-edge margin is not checked.
		if(Game.Instance.ScrollLockActive) // During the kingdom menu, we don't want to worry if they click in corners
		{ return true; }
		
		if(MainActionResidesInsideSelectionArea() == false)
		{ return false; }

		return true;
	}

	public static bool MainActionResidesInsideSelectionArea()
	{
		// Example: an X percent of 0.02 is below 0.035 and returns false, as does 0.97, which is
		// above 0.965.
		if(InputManager.MouseFingerXPercent < k_suppressSelectWithinPercentOfScreenEdge)
		{ return false; }
		if(InputManager.MouseFingerXPercent > (1f-k_suppressSelectWithinPercentOfScreenEdge))
		{ return false; }
		if(InputManager.MouseFingerYPercent < k_suppressSelectWithinPercentOfScreenEdge)
		{ return false; }
		if(InputManager.MouseFingerYPercent > (1f-k_suppressSelectWithinPercentOfScreenEdge))
		{ return false; }
		return true;
	}

	/// <summary>
	/// Runs while the first press on a newly selected object is held: the drag starts once the
	/// threshold is passed, and a release before that counts as a tap.
	/// </summary>
	private void LateUpdate_ObjectSelected_MouseDown()
	{
		if(VerifyActiveObject() == false)
		{ return; }
		
		m_tapTimer.Update(Time.deltaTime);

		if(InputManager.IsDown(KeyInputID.MainAction))
		{
			// I know weird titling, but actually the dragging initiates on mouse DOWN here.
			if(m_activeObject.IsInADraggableState())
			{ TryInitiatingObjectDrag(); }
		}
		else
		{
			// State moves before the tap check, so after a plain tap the object stays selected and
			// waits for the next press.
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;

			if(MovedFarEnoughToInitiateDrag() == false && m_tapTimer.Done == false)
			{
				// This is a simple tap, not a drag.
				m_numTaps++;
				
				bool isDoubleTap = false;
				if(m_activeObject == m_previousObject)
				{
					isDoubleTap = CheckForDoubleTapOn(m_activeObject);
				}
				
				// A selected booster turns even a double tap into a single Tapped call; setting
				// the count to 1 lets the next quick tap reach 2.
				if(isDoubleTap == false || Singleton<BrataRen.MergeDragons.BrataRen.Game.EventsKind2.GGBoostersController>.Instance.IsAnyBoosterSelected())
				{
					m_numTaps = 1;	
					m_activeObject.Tapped();
				}

				m_tapTimer.Reset();
			}
		}
	}
	
	private void ResetTapCountAndTimer()
	{
		m_numTaps = 0;
		m_tapTimer.Reset();
	}

	/// <summary>
	/// If the timer is Done, the count drops to 0 with no double tap; at exactly 2, DoubleTapped
	/// fires and the count resets; any other count is left as is. The timer is reset in every case.
	/// </summary>
	private bool CheckForDoubleTapOn(DrawnObject tapped)
	{
		bool isDoubleTap = false;
		if(m_tapTimer.Done)
		{
			// if they waited too long to tap a second time, then 2 taps doesn't mean anything. reset it 
			m_numTaps = 0;
		}
		else if(m_numTaps == 2)
		{
			tapped.DoubleTapped();
			isDoubleTap = true;
			m_numTaps = 0;
		}
		m_tapTimer.Reset();
		
		return isDoubleTap;
	}

	// Just sitting here doing nothing until you release the mouse.
	private void LateUpdate_ObjectSwapTriggered_MouseStillDown()
	{
		// Waits for release so the press that caused a swap can't select or relocate anything.
		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{
			State = ObjectMovementStateID.None;
		}
	}

	/// <summary>
	/// A new press is routed to one of four states: the same object, a non-monster while a monster
	/// is selected, another selectable object, or nothing selectable.
	/// </summary>
	private void LateUpdate_ObjectSelected_NoMouseDown()
	{
		m_tapTimer.Update(Time.deltaTime);

		if(InputManager.IsDown(KeyInputID.MainAction))
		{
			DrawnObject previouslySelected = m_activeObject;

			// Presses inside the edge margin count as clicking nothing, so they follow the
			// nothing-selectable path.
			DrawnObject currentlyClicked = MainActionDownInsideSelectionArea() ? InputManager.ObjectUnderCursor : null;
			
			if(previouslySelected == currentlyClicked)
			{
				// The click point is recorded now, so a drag from this reclick measures distance
				// from this press.
				RecordOriginalClickPointAndOffset();
				State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnSameObject;
				return;
			}
			
			if(MouseDownOnNewObjectAlwaysSelectsNewObject == false &&
				m_activeObject.IsAMonster && currentlyClicked != null && currentlyClicked.IsAMonster == false)
			{
				State = ObjectMovementStateID.MonsterSelected_ReclickMouseDownOnNonMonster;
				m_playerRecentlyDraggedOrScaled = false;
				ResetTapCountAndTimer();
				return;	
			}
			
			if(currentlyClicked != null && currentlyClicked.IsInASelectableState())
			{
				if(MouseDownOnNewObjectAlwaysSelectsNewObject)
				{
					TrySelectObject(currentlyClicked);
				}
				else
				{
					State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNewSelectableObject;
				}
				
				m_playerRecentlyDraggedOrScaled = false;
				// A different target starts a fresh tap sequence, so the count and timer start
				// over.
				ResetTapCountAndTimer();
			}
			else
			{
				State = ObjectMovementStateID.ObjectSelected_ReclickMouseDownOnNothingSelectable;
				m_playerRecentlyDraggedOrScaled = false;
				ResetTapCountAndTimer();
			}
		}
		else
		{
			VerifyActiveObject();
		}
	}
	
	private void LateUpdate_ObjectSelected_ReclickMouseDownOnNewSelectableObject()
	{
		if(VerifyActiveObject() == false)
		{ return; }
		
		// Acts only on release; if the camera moved during the press, the current selection is
		// kept.
		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{
			if(m_playerRecentlyDraggedOrScaled)
			{
				m_playerRecentlyDraggedOrScaled = false;
				State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
				ResetTapCountAndTimer();
			}
			else
			{
				if(AllowTapTapToSwapObjects)
				{
					LateUpdate_ObjectSelected_ReclickMouseDownAndUpOnNewSelectableObject();	
				}
				else
				{
					DrawnObject currentlyClicked = InputManager.ObjectUnderCursor;
					// Released over nothing, so the current object stays selected.
					if(currentlyClicked != null)
					{
						TrySelectObject(currentlyClicked);
					}
					else
					{
						State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
						ResetTapCountAndTimer();
					}
				}
			}
		}
	}
	
	private void LateUpdate_ObjectSelected_ReclickMouseDownAndUpOnNewSelectableObject()
	{
		DrawnObject other = InputManager.ObjectUnderCursor;
		if(other == null || other == m_activeObject)
		{
			m_playerRecentlyDraggedOrScaled = false;
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
			ResetTapCountAndTimer();
			return;
		}

		bool swapped = false;
		// A swap is tried only when the other object is draggable and both require cell placement;
		// TrySwapObjectWith_OrMatchOverlap reports whether it happened.
		if(other.Definition.Draggable && // A few static obstacles are not draggable.
			m_activeObject.Definition.RequiresCellPlacement && other.Definition.RequiresCellPlacement)
		{
			swapped = m_activeObject.TrySwapObjectWith_OrMatchOverlap(other);
		}
		
		if(swapped)
		{
			DeselectActiveObject();
			// Once the button is seen up, the swap state returns to None.
			State = ObjectMovementStateID.ObjectSwapTriggered_MouseStillDown;
		}
		else
		{
			// Thing to swapto isn't on a board...but we still want to select it.
			TrySelectObject(other);
		}
	}
	
	private void LateUpdate_MonsterSelected_ReclickMouseDownOnNonMonster()
	{
		if(VerifyActiveObject() == false)
		{ return; }
		
		DrawnObject objClicked = InputManager.ObjectUnderCursor;
		// An enemy under the cursor triggers the attack at once, even while the button is still
		// held.
		if(objClicked != null && objClicked.IsAnEnemy)
		{
			m_activeObject.AsMonster.InitiatePlayerDirectedAttackOn(objClicked.AsEnemy);
			m_activeObject.Deselect();
			State = ObjectMovementStateID.None;
			return;		
		}
		
		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{
			if(m_playerRecentlyDraggedOrScaled)
			{
				m_playerRecentlyDraggedOrScaled = false;
				State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
				ResetTapCountAndTimer();
			}
			else
			{
				LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject();
			}
		}
	}
	
	private void LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable()
	{
		if(VerifyActiveObject() == false)
		{ return; }

		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{
			if(m_playerRecentlyDraggedOrScaled)
			{
				m_playerRecentlyDraggedOrScaled = false;
				State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
				ResetTapCountAndTimer();
			}
			else
			{
 				LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject();
 			}
		}
	}

	private void LateUpdate_ObjectSelected_ReclickMouseDownOnNothingSelectable_MouseReleased_TryRelocateObject()
	{
		// The release point is converted to world space, then to grid coordinates; the casts to
		// int drop fractions.
		Vector3 clickPointWORLD = CameraManager.Camera.ScreenToWorldPoint(new Vector3(InputManager.MouseFingerX, InputManager.MouseFingerY, 0));

		// Ignore if not over a board
		Vector2 boardVec = Board.MapWorldToGrid(new Vector2(clickPointWORLD.x, clickPointWORLD.y));
		int gridX = (int)boardVec.x;
		int gridY = (int)boardVec.y;
		bool overValidGridCell = Singleton<Board>.Instance.InBounds(gridX, gridY, true);
		if(overValidGridCell == false)
		{
			// Released off the board, so the object stays selected and nothing moves.
			State = ObjectMovementStateID.ObjectSelected_NoMouseDown;
			ResetTapCountAndTimer();
			return;
		}
		
		// Must be viable for the active object to move here.
		if(m_activeObject.RequiresCellPlacement)
		{
			MetaCell metaCellOver = Singleton<Board>.Instance.GetMetaCell_CenteredOn(clickPointWORLD.x, clickPointWORLD.y, m_activeObject);
			// The target cell changes only if the object can be dragged, the meta-cell accepts it,
			// and it doesn't already fully occupy that spot; either way it is deselected.
			if(m_activeObject.IsInADraggableState() && 
				metaCellOver.CanBeOccupiedBy(m_activeObject) && 
				metaCellOver.IsFullyOccupiedBy(m_activeObject, true)== false)
			{
				m_activeObject.UpdateDragOrClickTargetCell(metaCellOver, true);
				DeselectActiveObject();
				State = ObjectMovementStateID.None;
			}
			else
			{
				DeselectActiveObject();
				State = ObjectMovementStateID.None;
				ResetTapCountAndTimer();
			}
		}
		else
		{
			// Objects that aren't placed in cells swoop to the world release point instead.
			if(m_activeObject.IsInADraggableState() && m_activeObject.Dragging_CanBeMovedMOM())
			{
				m_activeObject.SwoopOffGridTo(clickPointWORLD.x, clickPointWORLD.y, true, true);
			}

			DeselectActiveObject();
			State = ObjectMovementStateID.None;
		}
	}
	
	// False means we shouldn't do anything else.
	private bool VerifyActiveObject()
	{
		// A null, dying or flying-to-UI object ends the interaction; callers return at once when
		// this gives false.
		if(m_activeObject == null || m_activeObject.IsDying() || m_activeObject.IsFlyingToUI())
		{
			DeselectActiveObject();
			State = ObjectMovementStateID.None;
			return false;
		}

		return true;
	}

	// Department of logistics... (if you click on the same object once in 2 states later, this is called...)
	private void LateUpdate_ObjectSelected_ReclickMouseDownOnSameObject()
	{
		// Use a timer to determine if they held the mouse down before clicking or dragging
		// Short duration holds don't trigger dragging.
		// They're just clicks on the object again.
		m_tapTimer.Update(Time.deltaTime);
		
		// The timer has run since the last tap reset, so the double-tap window counts from the
		// previous tap's release to this release.
		if(InputManager.IsDown(KeyInputID.MainAction))
		{
			if(m_activeObject.IsInADraggableState())
			{
				TryInitiatingObjectDrag();
			}
		}
		else
		{
			if(m_tapTimer.Done == false)
			{
				m_numTaps++;
				bool isDoubleTap = CheckForDoubleTapOn(m_activeObject);
				if(isDoubleTap == false)
				{
					m_activeObject.Tapped();
				}
			}
			
			// They clicked...didn't drag.
			DeselectActiveObject();
		}		
	}
	
	private void LateUpdate_ObjectDragging()
	{
		if(VerifyActiveObject() == false)
		{ return; }
		
		if(InputManager.IsDown(KeyInputID.MainAction))
		{
			// When k_useOffsetMousePosition is true, this point is replaced by the offset point
			// below.
			Vector3 dragPointWORLD = CameraManager.Camera.ScreenToWorldPoint(new Vector3(InputManager.MouseFingerX, InputManager.MouseFingerY, 0));
			
			if(k_useOffsetMousePosition)
			{ dragPointWORLD = CameraManager.Camera.ScreenToWorldPoint(new Vector3(OffsetMouseX, OffsetMouseY, 0)); }
			
			// Update target grid spot for non-free moving objects
			if(m_activeObject.RequiresCellPlacement)
			{
				// The target cell updates only while the drag point is on the board; outside it,
				// the last target cell stays.
				if(Singleton<Board>.Instance.InBounds_WorldSpace(dragPointWORLD.x, dragPointWORLD.y))
				{
					MetaCell metaCellOver = Singleton<Board>.Instance.GetMetaCell_CenteredOn(dragPointWORLD.x, dragPointWORLD.y, m_activeObject);
					m_activeObject.UpdateDragOrClickTargetCell(metaCellOver);
				}
			}
			
			if(m_activeObject.Dragging_CanBeMovedMOM())
			{
				// The delta is taken from the old root before it moves: a root at (2,3) dragged to
				// (2.5,3) gives (0.5,0).
				Vector2 amountMovedSinceLast = new Vector2(dragPointWORLD.x - m_activeObject.X, dragPointWORLD.y - m_activeObject.Y);
				m_activeObject.SetRootPosition(dragPointWORLD.x, dragPointWORLD.y);
				m_activeObject.OnDrag(amountMovedSinceLast);
			}
		}
		else
		{
			// On release the object handles its own drop before the selection is cleared.
			m_activeObject.PlayerDroppedFromDrag();
			DeselectActiveObject();
		}
	}

	private void TryInitiatingObjectDrag()
	{
		if(MovedFarEnoughToInitiateDrag())
		{
			State = ObjectMovementStateID.ObjectDragging;
			m_activeObject.StartingDrag();
		}
	}
	
	private bool MovedFarEnoughToInitiateDrag()
	{
		// Check if they've made a legit drag offset
		Vector3 mousePointSCREEN = new Vector3(InputManager.MouseFingerX, InputManager.MouseFingerY, 0);
		Vector3 originalClickSCREEN = new Vector3(m_originalClickPoint.x, m_originalClickPoint.y, 0);
		
		// Determine how far the object has moved from where it was before clicked.
		float screenProgressSINCESTARTOFDRAG = Vector3.Distance(mousePointSCREEN, originalClickSCREEN);
		float screenInchesOfDrag = InputManager.ScreenToInches(screenProgressSINCESTARTOFDRAG);
		// The comparison is strict, so a move of exactly 0.1 inches doesn't start a drag.
		return screenInchesOfDrag > k_screenInchesToInitiateObjectDrag;
	}
	
	private void TrySelectObject(DrawnObject target)
	{
		if(target.IsInASelectableState() == false)
		{ return; }
		
		// Reselecting the current object skips Deselect, so m_previousObject is not updated.
		if(m_activeObject != null && m_activeObject != target) 
		{
			DeselectActiveObject();
		}
		
		m_activeObject = target;
		RecordOriginalClickPointAndOffset();
		
		m_activeObject.Select();
		// The timer restarts on each selection, so quick taps are timed from this press.
		m_tapTimer.Reset();
		
		State = ObjectMovementStateID.ObjectSelected_MouseDown;
	}
	
	public void DeselectIfActiveObject(DrawnObject toDeselect, bool calledFromDrawnObjectDeselect)
	{
		if(toDeselect == null)
		{ return; }
		
		if(toDeselect != m_activeObject) 
		{ return; }

		// The flag is passed on so that when the object's own Deselect triggered this call,
		// Deselect isn't invoked on it again.
		DeselectActiveObject(calledFromDrawnObjectDeselect);
	}
	private void DeselectActiveObject(bool calledFromDrawnObjectDeselect = false)
	{
		// State resets even when no object is active.
		State = ObjectMovementStateID.None;
		if(m_activeObject == null) 
		{ return; }
		
		m_previousObject = m_activeObject;
		m_activeObject = null;
		
		if(calledFromDrawnObjectDeselect == false)
		{
			m_previousObject.Deselect();
		}
	}
	
	// Map the click point (screen) that our local offset stuff works on
	private void RecordOriginalClickPointAndOffset()
	{
		// Needs m_activeObject to be set, since its root's screen position defines the offset.
		m_originalClickPoint = InputManager.MouseFingerPosition;
		
		Vector3 offsetCheckPointSCREEN = CameraManager.Camera.WorldToScreenPoint(new Vector3(m_activeObject.Root.transform.position.x, m_activeObject.Root.transform.position.y, 0));
		m_originalClickPointOffsetFromRoot = new Vector2(offsetCheckPointSCREEN.x, offsetCheckPointSCREEN.y) - m_originalClickPoint;
		
	}
	
	// If you click on the selected, it triggers this object. 
	// Since this is managed by an InputManager, a lot of weird layers not included in the scene might activate this.
	public static bool HasSelectedObjectAndClickOnDifferentObject()
	{
		// Did I just exit a modal?
		if(Instance.m_activeObject == null)
		{ return false; }
		
		if(InputManager.IsDown(KeyInputID.MainAction) == false)
		{ return false; }

		// A null object under the cursor also counts as a different object.
		return InputManager.ObjectUnderCursor != Instance.m_activeObject;
	}
	
	public static bool IsDraggingObject()
	{
		if(Instance.m_activeObject == null)
		{ return false; }
		
		// True only while a drag is in progress, not while an object is merely selected.
		return Instance.State == ObjectMovementStateID.ObjectDragging;
	}
}
