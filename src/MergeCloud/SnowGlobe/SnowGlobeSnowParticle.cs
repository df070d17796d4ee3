/*
 * Moves one snow flake inside a circular globe. The SnowGlobeSnowSystem found among the parents in
 * Awake calls UpdateSnow each frame. Each call does four things in turn: it picks a new, amplified
 * velocity when the system reports a shake, adds gravity, moves the flake, and pushes it back when
 * it leaves the globe radius around the local origin. Position changes twice per call, once by the
 * raw velocity in ApplyVelocity and once by velocity times deltaTime.
 */
using UnityEngine;

public class SnowGlobeSnowParticle : MonoBehaviour
{
    static float m_velocityCap = 2.0f;
    static RangeF m_velocityDamp = new RangeF(0.0f, 0.05f);
    static RangeF m_velocityDampHitWall = new RangeF(0.3f, 0.6f);
    static float k_turnMax = 0.2f;
    static RangeF k_velocityAmp = new RangeF(10, 50);

    SnowGlobeSnowSystem SnowSystem;
    Vector2 m_velocity = new Vector2();
    Vector2 m_turn = new Vector2();
    Vector3 m_previousLocalPosition;
    float X { get { return transform.localPosition.x; } }
    float Y { get { return transform.localPosition.y; } }

    const float k_gravity = -0.001f;

    public Vector2 LocalPosition
    {
        get { return transform.localPosition; }
    }

    void Awake ()
    {
        SnowSystem = GetComponentInParent<SnowGlobeSnowSystem>();
        RandomizeVelocity();
        ChangeTurn();
    }

    private void RandomizeVelocity()
    {
        // Each axis is drawn from Globals.Random between -2 and 2.
        m_velocity = new Vector2(Globals.Random(-m_velocityCap , m_velocityCap),
                                 Globals.Random(-m_velocityCap, m_velocityCap));
    }
    public void UpdateSnow ()
    {
        CheckForMovement();
        m_velocity = new Vector2(m_velocity.x, m_velocity.y + k_gravity * Time.deltaTime);
        ApplyVelocity();

        transform.localPosition = new Vector2(X + m_velocity.x * Time.deltaTime,
                                              Y + m_velocity.y * Time.deltaTime);
        StayInBounds();

        // Stored after the bounds check so that StayInBounds can fall back to it on the next
        // frame.
        m_previousLocalPosition = LocalPosition;
    }

    void CheckForMovement()
    {
        if (!SnowSystem.WasShaken)
            return;
        
        RandomizeVelocity();

        // A shake multiplies the velocity by 10 to 50, for example (1, -0.5) times 20 gives (20,
        // -10); ApplyVelocity then clamps each axis to ±2.
        m_velocity *= k_velocityAmp.Random();

    }

    void StayInBounds()
    {
        if (Vector2.Distance(transform.localPosition, Vector2.zero) < SnowSystem.GlobeRadius)
            return;

        // The flake goes back to its last position inside the globe, and its velocity is reversed
        // and cut hard: a factor of 0.5 at deltaTime 0.016 leaves 0.008 of it.
        transform.localPosition = m_previousLocalPosition; ;

        m_velocity *= -1;
        m_velocity *= m_velocityDampHitWall.Random() * Time.deltaTime;

        ApplyTurn();
    }

    void ApplyTurn()
    {
        m_velocity += m_turn * Time.deltaTime;

        if (Globals.Chance(0.97f))
        {
            ChangeTurn();
        }
    }

    void ChangeTurn()
    {
        m_turn = new Vector2(Globals.Random(-k_turnMax, k_turnMax),
                             Globals.Random(-k_turnMax, k_turnMax));

        // These clamps keep each turn axis within ±0.2.
        if (m_turn.x < -k_turnMax)
            m_turn.x = -k_turnMax;
        if (m_turn.y < -k_turnMax)
            m_turn.y =-k_turnMax;
        if (m_turn.x > k_turnMax)
            m_turn.x = k_turnMax;
        if (m_turn.y > k_turnMax)
            m_turn.y = k_turnMax;
    }

    void ApplyVelocity()
    {
        transform.localPosition += new Vector3(m_velocity.x, m_velocity.y);

        // Damping removes up to 5% of the velocity scaled by deltaTime.
        Vector2 vel = m_velocity * m_velocityDamp.Random() * Time.deltaTime;
        m_velocity -= vel;

        // Clamping is per axis, so diagonal speed can reach about 2.83.
        if (m_velocity.x < -m_velocityCap)
            m_velocity.x = -m_velocityCap;
        if (m_velocity.y < -m_velocityCap)
            m_velocity.y = -m_velocityCap;
        if (m_velocity.x > m_velocityCap)
            m_velocity.x = m_velocityCap;
        if (m_velocity.y > m_velocityCap)
            m_velocity.y = m_velocityCap;
    }
}
