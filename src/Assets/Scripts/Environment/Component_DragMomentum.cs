using UnityEngine;

/// <summary>
/// Lets an object that moves freely (not held to the board's cells) slide on when the player lets go of it mid-drag,
/// slowing to a stop, and never past the wide board bounds that such objects may roam in.
/// </summary>
public class Component_DragMomentum : MonoBehaviour
{
    private const float k_newestMovementWeight = 0.5f;     // how much each drag frame counts toward the drag's speed
    private const float k_slowdownPerSecond = 4f;          // share of the speed lost each second
    private const float k_stopSpeed = 0.05f;               // world units per second

    private DrawnObject m_drawnObject;
    private Vector2 m_velocity;
    private bool m_sliding;

    void Awake()
    {
        m_drawnObject = GetComponent<DrawnObject>();
    }

    /// <summary>
    /// The object was dragged by dragDelta (world units) this frame: its speed follows the finger's.
    /// </summary>
    public void OnDrag(Vector2 dragDelta)
    {
        m_sliding = false;
        m_velocity += (dragDelta / Time.unscaledDeltaTime - m_velocity) * k_newestMovementWeight;
    }

    public void DragReleased()
    {
        m_sliding = true;
    }

    void Update()
    {
        if (!m_sliding)
            return;

        // Picked up again, or taken over by something else (a swoop, dying...).
        if (m_drawnObject.Selected || !m_drawnObject.IsInADraggableState())
        {
            StopSliding();
            return;
        }

        m_velocity *= Mathf.Clamp01(1f - k_slowdownPerSecond * Time.deltaTime);
        if (m_velocity.magnitude < k_stopSpeed)
        {
            StopSliding();
            return;
        }

        Vector2 next = m_drawnObject.Position2D + m_velocity * Time.deltaTime;
        if (!Singleton<Board>.Instance.InWideBounds_WorldSpace(new Vector3(next.x, next.y, 0f)))
        {
            StopSliding();
            return;
        }

        m_drawnObject.SetRootPosition(next);
    }

    private void StopSliding()
    {
        m_sliding = false;
        m_velocity = Vector2.zero;
    }
}
