using UnityEngine;

/// <summary>
/// The game camera: where it looks (CenterAt, SwoopTo, following an object), how far it is zoomed, and the player
/// dragging it about with a finger, or dragging an object to the screen's edge while scroll lock is off.
/// A second camera, which never moves, shows the particles that fly to the UI.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraManager : Singleton<CameraManager>
{
    private const float k_screenInchesToInitiateCameraDrag = 0.1f;
    private const float k_swoopSpeed = 4f;                          // share of the remaining way covered per second
    private const float k_swoopArrivedDistance = 0.01f;
    private const float k_edgeScrollWithinPercentOfScreenEdge = 0.1f;
    private const float k_edgeScrollScreensPerSecond = 0.5f;

    public Camera UIVFXCamera;

    private Camera m_camera;
    private float m_defaultOrthographicSize;

    private DrawnObject m_followTarget;
    private bool m_swoopToFollowTarget;
    private bool m_swooping;
    private Vector2 m_swoopTarget;
    private Vector2 m_centerOffsetScreen;       // where the followed object shows, in pixels from the screen's center

    private bool m_inPreDragBuffer;
    private bool m_beingDragged;
    private Vector2 m_dragStartScreen;
    private Vector3 m_dragStartCameraPosition;

    #region Accessors
    public static Camera Camera {
        get { return Instance.m_camera; }
    }

    public static Camera UIVFX_Camera {
        get { return Instance.UIVFXCamera; }
    }

    /// <summary>
    /// The camera's orthographic size: larger shows more of the world.
    /// </summary>
    public float Zoom {
        set { m_camera.orthographicSize = value; }
    }

    /// <summary>
    /// The scale that keeps a thing the same size on screen however far the camera is zoomed.
    /// </summary>
    public float ZoomCounteractionScale {
        get { return m_camera.orthographicSize / m_defaultOrthographicSize; }
    }

    public Vector2 ScreenCenterWorldCoords {
        get {
            Vector3 center = m_camera.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            return new Vector2(center.x, center.y);
        }
    }

    /// <summary>
    /// The screen's width and height in world units, averaged: how far "a screen" is in the world.
    /// </summary>
    public float ScreenWidthHeightFactorInWorldCoords {
        get { return (WorldUnitsPerPixel * Screen.width + WorldUnitsPerPixel * Screen.height) / 2f; }
    }

    private float WorldUnitsPerPixel {
        get { return m_camera.orthographicSize * 2f / Screen.height; }
    }

    public bool CameraBeingDragged() {
        return m_beingDragged;
    }

    /// <summary>
    /// The finger went down on open ground and has not yet moved far enough to drag the camera.
    /// </summary>
    public bool CameraInPreDragBuffer() {
        return m_inPreDragBuffer;
    }
    #endregion

    void Awake() {
        m_camera = GetComponent<Camera>();
        m_defaultOrthographicSize = m_camera.orthographicSize;
    }

    #region Placement
    public void CenterAt(float x, float y) {
        m_swooping = false;
        SetPosition(x, y);
    }

    public void SwoopTo(float x, float y) {
        SwoopTo(x, y, 0, 0, 0, 0);
    }

    /// <summary>
    /// Glides the camera until the point shows where the offsets (screen pixels taken up at each side) leave the middle.
    /// </summary>
    public void SwoopTo(float x, float y, int offsetLeft, int offsetRight, int offsetBottom, int offsetTop) {
        Vector2 offsetWorld = GetCenterOffset(offsetLeft, offsetRight, offsetBottom, offsetTop) * WorldUnitsPerPixel;
        m_swoopTarget = new Vector2(x, y) - offsetWorld;
        m_swooping = true;
    }

    public void SetFollowTarget(DrawnObject target, bool swoop = false) {
        m_followTarget = target;
        m_swoopToFollowTarget = swoop;
        m_swooping = false;
    }

    public void ClearFollowTarget() {
        m_followTarget = null;
    }

    /// <summary>
    /// Screen pixels taken up at each side (by a menu, say): a followed object shows in the middle of what is left.
    /// </summary>
    public void SetCameraCenterOffset(int offsetLeft, int offsetRight, int offsetBottom, int offsetTop) {
        m_centerOffsetScreen = GetCenterOffset(offsetLeft, offsetRight, offsetBottom, offsetTop);
    }

    private static Vector2 GetCenterOffset(int offsetLeft, int offsetRight, int offsetBottom, int offsetTop) {
        return new Vector2((offsetLeft - offsetRight) / 2f, (offsetBottom - offsetTop) / 2f);
    }

    private void SetPosition(float x, float y) {
        transform.position = new Vector3(x, y, transform.position.z);
    }

    /// <summary>
    /// Moves part of the way toward the point; true once there.
    /// </summary>
    private bool MoveToward(Vector2 target) {
        Vector2 current = new Vector2(transform.position.x, transform.position.y);
        Vector2 next = current + (target - current) * Mathf.Clamp01(k_swoopSpeed * Time.deltaTime);
        bool arrived = Vector2.Distance(next, target) < k_swoopArrivedDistance;
        if (arrived) {
            next = target;
        }
        SetPosition(next.x, next.y);
        return arrived;
    }

    // The player may not scroll the camera off the board.
    private void SetPosition_KeepOverBoard(float x, float y) {
        if (Game.InLevelOrHome && Singleton<Board>.Exists) {
            Bounds bounds = Singleton<Board>.Instance.m_bounds;
            x = Mathf.Clamp(x, bounds.min.x, bounds.max.x);
            y = Mathf.Clamp(y, bounds.min.y, bounds.max.y);
        }
        SetPosition(x, y);
    }
    #endregion

    #region Save/Load
    public SaveData_Camera GetSaveDataObject() {
        return new SaveData_Camera() {
            m_position = transform.position,
            m_orthographicSize = m_camera.orthographicSize
        };
    }

    public void InitFromSaveData(SaveData_Camera data) {
        ClearFollowTarget();
        m_swooping = false;
        m_inPreDragBuffer = false;
        m_beingDragged = false;

        transform.position = data.m_position;
        m_camera.orthographicSize = data.m_orthographicSize;
    }
    #endregion

    #region Update
    public void LateUpdate_Custom() {
        UpdateDrag();
        if (m_beingDragged) {
            return;
        }

        UpdateEdgeScroll();

        if (m_followTarget != null) {
            UpdateFollow();
        }
        else if (m_swooping) {
            m_swooping = MoveToward(m_swoopTarget) == false;
        }
    }

    private void UpdateDrag() {
        if (InputManager.IsDown(KeyInputID.MainAction) == false || InputManager.NGUI_HasPriority) {
            m_inPreDragBuffer = false;
            m_beingDragged = false;
            return;
        }

        if (InputManager.InputJustPressed(KeyInputID.MainAction)) {
            // A finger down on an object is for the object, not the camera.
            if (InputManager.ObjectUnderCursor == null && MasterObjectMover.IsDraggingObject() == false) {
                m_inPreDragBuffer = true;
                m_dragStartScreen = InputManager.MouseFingerPosition;
                m_dragStartCameraPosition = transform.position;
            }
            return;
        }

        if (m_inPreDragBuffer) {
            float inchesMoved = InputManager.ScreenToInches(Vector2.Distance(InputManager.MouseFingerPosition, m_dragStartScreen));
            if (inchesMoved > k_screenInchesToInitiateCameraDrag) {
                m_inPreDragBuffer = false;
                m_beingDragged = true;
                m_swooping = false;
                ClearFollowTarget();
            }
        }

        if (m_beingDragged) {
            Vector2 movedScreen = InputManager.MouseFingerPosition - m_dragStartScreen;
            SetPosition_KeepOverBoard(m_dragStartCameraPosition.x - movedScreen.x * WorldUnitsPerPixel, m_dragStartCameraPosition.y - movedScreen.y * WorldUnitsPerPixel);
        }
    }

    // Dragging an object near the screen's edge scrolls that way, unless the player locked scrolling.
    private void UpdateEdgeScroll() {
        if (MasterObjectMover.IsDraggingObject() == false || Game.Instance.ScrollLockActive) {
            return;
        }

        Vector2 direction = Vector2.zero;
        if (InputManager.MouseFingerXPercent < k_edgeScrollWithinPercentOfScreenEdge) {
            direction.x = -1f;
        }
        else if (InputManager.MouseFingerXPercent > 1f - k_edgeScrollWithinPercentOfScreenEdge) {
            direction.x = 1f;
        }
        if (InputManager.MouseFingerYPercent < k_edgeScrollWithinPercentOfScreenEdge) {
            direction.y = -1f;
        }
        else if (InputManager.MouseFingerYPercent > 1f - k_edgeScrollWithinPercentOfScreenEdge) {
            direction.y = 1f;
        }
        if (direction == Vector2.zero) {
            return;
        }

        m_swooping = false;
        ClearFollowTarget();
        Vector2 step = direction * (k_edgeScrollScreensPerSecond * ScreenWidthHeightFactorInWorldCoords * Time.deltaTime);
        SetPosition_KeepOverBoard(transform.position.x + step.x, transform.position.y + step.y);
    }

    private void UpdateFollow() {
        if (m_followTarget.Killed) {
            ClearFollowTarget();
            return;
        }

        Vector2 target = m_followTarget.Position2D - m_centerOffsetScreen * WorldUnitsPerPixel;
        if (m_swoopToFollowTarget) {
            MoveToward(target);
        }
        else {
            SetPosition(target.x, target.y);
        }
    }
    #endregion
}
