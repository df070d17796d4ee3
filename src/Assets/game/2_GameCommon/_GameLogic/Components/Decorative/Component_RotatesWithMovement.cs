using UnityEngine;

/// <summary>
/// Turns the object about Y to face its direction of travel, or FlipTarget when one is set,
/// spreading each turn over several frames.
/// </summary>
public class Component_RotatesWithMovement : MonoBehaviour
{
    /// <summary>
    /// 180 degrees at 900 per second takes 0.2 s, which is about 15 degrees a frame at 60 fps.
    /// </summary>
    const float k_degreesPerSecond = 900f;
    
    // private
    DrawnObject m_drawnObject;
    Vector3 m_previousPosition;
    /// <summary>
    /// The starting rotation. Its X and Z angles are kept through every flip.
    /// </summary>
    Quaternion m_unflippedRotation;
    
    // public
    [HideInInspector] public FacingDirectionID m_facing;
    /// <summary>
    /// When set, facing follows which side this target is on, instead of movement.
    /// </summary>
    [HideInInspector] public DrawnObject FlipTarget = null;
    /// <summary>
    /// Only stops new flips from starting. A flip already under way still finishes in LateUpdate.
    /// </summary>
    [HideInInspector] public bool Enabled = true;
    
    // ==================================================
    // PROPERTIES

    bool InTheMiddleOfAFlip
    {
        get { return m_facing == FacingDirectionID.FlippingLeft || m_facing == FacingDirectionID.FlippingRight; }
    }
    
    // ==================================================
    // PRIVATE METHODS
    
    void Start()
    {
        m_drawnObject = GetComponent<DrawnObject>();
        m_previousPosition = m_drawnObject.transform.position;
        m_unflippedRotation = m_drawnObject.transform.localRotation;
    }
    
    void FlipIfNeeded()
    {
        if (! m_drawnObject.ShouldCheckForSpriteFlip())
        {
            return;
        }
        
        if (FlipTarget != null)
        {
            FlipIfNeeded_BasedOnTarget();
        }
        else
        {
            FlipIfNeeded_BasedOnMovement();
        }
    }
    
    void FlipIfNeeded_BasedOnMovement()
    {
        Vector3 diff = m_drawnObject.Root.transform.position - m_previousPosition;
        // No horizontal movement leaves the facing state unchanged.
        if (diff.x > 0)
        {
            if (m_facing == FacingDirectionID.Right)
            {
                return; // already facing the correct direction
            }

            // we've started flipping to the right
            m_facing = FacingDirectionID.FlippingRight;
        }
        else if (diff.x < 0)
        {
            if (m_facing == FacingDirectionID.Left)
            {
                return; // already facing the correct direction
            }

            // we've started flipping to the left
            m_facing = FacingDirectionID.FlippingLeft;
        }
    }

    void FlipIfNeeded_BasedOnTarget()
    {
        Vector2 diff = FlipTarget.Position2D - m_drawnObject.Position2D;
        
        if (diff.x > 0)
        {
            if (m_facing == FacingDirectionID.Right)
            {
                return; // already facing the correct direction
            }
            
            // we've started flipping to the right
            m_facing = FacingDirectionID.FlippingRight;
        }
        else if (diff.x < 0)
        {
            if (m_facing == FacingDirectionID.Left)
            {
                return; // already facing the correct direction
            }

            // we've started flipping to the left
            m_facing = FacingDirectionID.FlippingLeft;
        }
    }
    
    void ContinueFlip()
    {
        // Facing right ends at y = 180 and facing left ends at y = 0. Each frame moves toward that
        // by k_degreesPerSecond * deltaTime.
        float currentYEuler = m_drawnObject.transform.localEulerAngles.y;
        float yDegreesToRotateThisFrame = k_degreesPerSecond * Time.deltaTime;
        
        bool done = false;
        
        // if flipping right, do so.
        if (m_facing == FacingDirectionID.FlippingRight)
        {
            yDegreesToRotateThisFrame = k_degreesPerSecond * Time.deltaTime;
            
            // see if this frame's rotation will take us past the desired degrees
            if (currentYEuler + yDegreesToRotateThisFrame >= 180f)
            {
                // angle it to exactly the degrees we want.
                m_drawnObject.transform.eulerAngles = new Vector3(m_unflippedRotation.eulerAngles.x, 180f, m_unflippedRotation.eulerAngles.z);
                m_facing = FacingDirectionID.Right;
                done = true;
            }
        }
        else if (m_facing == FacingDirectionID.FlippingLeft) // else if flipping left, do so        
        {
           yDegreesToRotateThisFrame = -k_degreesPerSecond * Time.deltaTime;
           
           // see if this frame's rotation will take us past the desired degrees
           if (currentYEuler + yDegreesToRotateThisFrame <= 0)
           {
               // angle it to exactly the degrees we want.
               m_drawnObject.transform.eulerAngles = new Vector3(m_unflippedRotation.eulerAngles.x, 0, m_unflippedRotation.eulerAngles.z);
               m_facing = FacingDirectionID.Left;
               done = true;
           }
        }
        else // somehow we ended up in a state that doesn't make sense
        {
            GuiManager.ErrorMessage("We are in Component_RotatesWithMovement::ContinueFlip() and the current flipping direction isn't Right or Left!. One of those is expected.");
            return;
        }

        if (! done)
        {
            SetYRotation(yDegreesToRotateThisFrame);
        }
    }
    
    /// <summary>
    /// Transform.Rotate is relative, so these angles are added to the current rotation, not set.
    /// </summary>
    void SetYRotation(float newDegrees)
    {
        m_drawnObject.transform.Rotate(m_unflippedRotation.eulerAngles.x, newDegrees, m_unflippedRotation.eulerAngles.z);
    }
    
    /// <summary>
    /// Runs after Update movement, so the position diff covers this frame. The position is recorded
    /// last for next frame's comparison.
    /// </summary>
    void LateUpdate()
    {
        VerifyFlipTarget();
        
        if (Enabled)
        {
            FlipIfNeeded();
        }
        
        if (InTheMiddleOfAFlip)
        {
            ContinueFlip();
        }
        
        m_previousPosition = m_drawnObject.Root.transform.position;
    }
    
    void VerifyFlipTarget()
    {
        // Drops a target whose GameObject is gone, so facing goes back to following movement.
        if (FlipTarget != null && FlipTarget.gameObject == null)
        {
            FlipTarget = null;
        }
    }
}
