using UnityEngine;

/// <summary>
/// A drawn object's idle animation: its local position anim target bobs by m_movement and pulses in scale by
/// m_scalePulse, once every m_loopSeconds, for as long as the component is enabled. The motion is added on top of
/// whatever else moves the target, and taken back when the component is disabled.
/// </summary>
public class Component_BaseAnimTween : MonoBehaviour
{
    // public
    public Vector3 m_movement = new Vector3(0f, 0.05f, 0f);
    public float m_scalePulse = 0f;
    public float m_loopSeconds = 2f;

    /// <summary>
    /// For objects shown in the UI, whose root is scaled to fit: the motion is scaled by the root's scale too.
    /// </summary>
    public bool m_pullOverallMovementScaleFactorFromRoot = false;

    // private
    protected DrawnObject m_drawnObject;
    private Transform m_animated;
    private float m_time;
    private Vector3 m_appliedMovement = Vector3.zero;
    private float m_appliedScalePulse;
    private Vector3 m_leftAt;

    // ==================================================
    // PROPERTIES

    /// <summary>
    /// The transform that is moved: the drawn object's local position anim target.
    /// </summary>
    protected virtual Transform AnimatedTransform
    {
        get
        {
            if (m_drawnObject == null)
            {
                m_drawnObject = GetComponentInParent<DrawnObject>();
            }
            return m_drawnObject != null && m_drawnObject.LocalPositionAnimTarget != null ? m_drawnObject.LocalPositionAnimTarget.transform : null;
        }
    }

    protected virtual float MovementScaleFactor
    {
        get
        {
            if (!m_pullOverallMovementScaleFactorFromRoot || m_drawnObject == null || m_drawnObject.Root == null)
            {
                return 1f;
            }
            return m_drawnObject.Root.transform.localScale.x;
        }
    }

    // ==================================================
    // PUBLIC METHODS

    /// <summary>
    /// The local area the animated transform moves in while animating, or null before it has started.
    /// </summary>
    public UberBounds GetMovementBounds()
    {
        if (m_animated == null || m_drawnObject == null)
        {
            return null;
        }

        Vector3 rest = m_drawnObject.m_originalPosition;
        float scale = MovementScaleFactor;
        float reachX = Mathf.Abs(m_movement.x) * scale;
        float reachY = Mathf.Abs(m_movement.y) * scale;
        return new UberBounds(rest.x - reachX, rest.x + reachX, rest.y - reachY, rest.y + reachY);
    }

    // ==================================================
    // PRIVATE METHODS

    void Update()
    {
        if (m_animated == null)
        {
            m_animated = AnimatedTransform;
            if (m_animated == null)
            {
                return;
            }
        }

        m_time += Time.deltaTime;
        float wave = m_loopSeconds > 0f ? Mathf.Sin(m_time / m_loopSeconds * Mathf.PI * 2f) : 0f;
        Apply(m_movement * (wave * MovementScaleFactor), m_scalePulse * wave);
    }

    void OnDisable()
    {
        if (m_animated != null)
        {
            Apply(Vector3.zero, 0f);
        }
        m_time = 0f;
    }

    /// <summary>
    /// Moves the animated transform from the offsets applied last frame to these.
    /// </summary>
    void Apply(Vector3 movement, float scalePulse)
    {
        if (m_drawnObject != null && m_animated.localPosition != m_leftAt)
        {
            // A drawn object's own animations set its anim target outright: the motion applied before is gone.
            m_appliedMovement = Vector3.zero;
        }
        m_animated.localPosition += movement - m_appliedMovement;
        float pulseChange = scalePulse - m_appliedScalePulse;
        m_animated.localScale += new Vector3(pulseChange, pulseChange, 0f);
        m_appliedMovement = movement;
        m_appliedScalePulse = scalePulse;
        m_leftAt = m_animated.localPosition;
    }
}
