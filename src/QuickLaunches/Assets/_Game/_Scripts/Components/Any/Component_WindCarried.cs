/*
 * Carries an object rightwards across the board. Awake places it at a random point in a
 * screen-ratio rectangle that starts left of the screen. Update moves it at the speed given by
 * Init while it is idle and the game is unpaused. It is destroyed once it is past the board's
 * right edge by 35% of the board width.
 */
using UnityEngine;

public class Component_WindCarried : MonoBehaviour
{
    const float k_killWhenThisFarPastBoardRatio = 0.35f;
    static Vector2 k_WindDirection = new Vector2(1f, 0f);
    
    DrawnObject m_drawnObject;
    float m_speed;
    
    void Awake()
    {
        m_drawnObject = GetComponent<DrawnObject>();
        
        Rect entryRect = GuiManager.GetWorldSpaceRectOfScreenByRatio(-0.3f, 0.75f, -0.1f, 0.45f);
        // Subtracting this height keeps the sprite's top, not its root, within the rectangle's
        // vertical span.
        float yFromRootToTop = transform.localPosition.y + m_drawnObject.Renderer.bounds.size.y;
        
        m_drawnObject.SetRootPosition(Globals.Random(entryRect.xMin, entryRect.xMax), Globals.Random(entryRect.yMin - yFromRootToTop, entryRect.yMax - yFromRootToTop));
    }
    
    public void Init(float speed)
    {
        // Until Init is called the speed is 0, so the object only drifts once a speed is set.
        m_speed = speed;
    }
    
    void Update()
    {
        if (Game.IsSimulationPaused())
        {
            return;
        }

        if (m_drawnObject.Idle())
        {
            m_drawnObject.MoveRootPositionAtSpeedInDirection(k_WindDirection, m_speed);
        }
        
        CheckForDeath();
    }
    
    void CheckForDeath()
    {
        // Example: board max x 10 and width 20 gives 10 + 0.35 × 20 = 17, so it dies past x 17.
        if (m_drawnObject.X > Singleton<Board>.Instance.m_bounds.max.x + k_killWhenThisFarPastBoardRatio * Singleton<Board>.Instance.m_bounds.size.x)
        {
            m_drawnObject.DestroyDrawnObject();
        }
    }
}
