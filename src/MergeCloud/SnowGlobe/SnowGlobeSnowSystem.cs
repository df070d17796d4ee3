/*
 * Tracks how far the globe moves in the world each frame, flags shakes, and drives every child
 * snow particle. Update follows a fixed order. First it copies last frame's movement flag and
 * measures movement against m_previousPosition, then it checks for a shake. Next it stores the new
 * previous position, and last it updates the particles, so they see this frame's WasShaken. Start
 * works out the radius that the particles test against.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SnowGlobeSnowSystem : MonoBehaviour
{
    public Transform m_sideMarker_left;
    public Transform m_sideMarker_right;

    /// <summary>
    /// ResidualVelocity averages over this many recent frame deltas.
    /// </summary>
    const int m_moveHistorySize = 3;
    /// <summary>
    /// Compared per axis against the raw world delta, not scaled by deltaTime.
    /// </summary>
    const float m_moveThreshold = 0.02f;      // How much the globe has to move each frame to detect movement

    Vector3 m_previousPosition;               // Used to determine if the globe is moving
    public Queue<Vector2> m_moveHistory = new Queue<Vector2>();
    public bool HadMovmentLastFrame = default(bool),
                HasMovement = default(bool),
                WasShaken = default(bool);
    public Vector2 ResidualVelocity = default(Vector2);

    float X { get { return transform.position.x; } }
    float Y { get { return transform.position.y; } }
    float m_globeRadius = default(float);
    SnowGlobeSnowParticle[] m_snow;

    public Vector2 Position
    {
        get { return transform.position; }
    }

    public float DeltaX
    {
        get { return transform.position.x - m_previousPosition.x; }
    }

    public float DeltaY
    {
        get { return transform.position.y - m_previousPosition.y; }
    }

    public float GlobeRadius
    {
        get { return m_globeRadius; }
    }

    void Awake ()
    {
        // Particles are gathered once, so ones added later are not updated.
        m_snow = GetComponentsInChildren<SnowGlobeSnowParticle>();
    }

    void Start ()
    {
        m_previousPosition = transform.position;
        // This is half the local x gap between the markers; markers at -1.5 and 1.5 give 1.5.
        m_globeRadius = (m_sideMarker_right.localPosition.x - m_sideMarker_left.localPosition.x) / 2;
    }
    void Update ()
    {
        HadMovmentLastFrame = HasMovement;
        CheckForMovement();
        CheckForShake();

        m_previousPosition = gameObject.transform.position;

        for (int i = 0; i < m_snow.Length; i++)
        {
            m_snow[i].UpdateSnow();
        }
    }

    public void CheckForShake()
    {
        // WasShaken lasts one frame and is always cleared on the next, so steady shaking sets it
        // every other frame at most.
        if (WasShaken)
        {
            WasShaken = false;
            return;
        }

        // A shake needs two moving frames in a row.
        if (HadMovmentLastFrame && HasMovement)
        {
            WasShaken = true;
        }
    }
    public void CheckForMovement()
    {
        HasMovement = Mathf.Abs(DeltaX) >= m_moveThreshold || Mathf.Abs(DeltaY) >= m_moveThreshold;

        Vector2 frame = new Vector2(DeltaX, DeltaY);

        // Assebmle temporal arary of movement and use avgerage vector direction and speed.
        m_moveHistory.Enqueue(frame);
        if (m_moveHistory.Count > m_moveHistorySize)
        {
            m_moveHistory.Dequeue();
        }

        // This averages up to three deltas and divides by deltaTime: x deltas of 0.03, 0.06 and
        // 0.03 average 0.04, which at deltaTime 0.02 gives 2 units per second.
        ResidualVelocity = Vector3.zero;
        foreach (Vector2 entry in m_moveHistory)
        {
            ResidualVelocity += entry;
        }

        if (m_moveHistory.Count > 0)
        {
            ResidualVelocity /= m_moveHistory.Count;
        }

        if (Time.deltaTime != 0.0f)
        {
            ResidualVelocity /= Time.deltaTime;
        }
    }

}
