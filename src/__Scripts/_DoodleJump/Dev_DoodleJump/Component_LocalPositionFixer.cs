/*
 * Clamps the x and y local position of the owner's local-position anim target into the movement
 * bounds reported by the sibling tween component, leaving z as it is. Start gathers the
 * DrawnObject and Component_BaseAnimTween from the same GameObject and removes itself if either is
 * missing. Update first counts down a few frames before asking the tween for its bounds, and asks
 * again while they come back null. After that it clamps the target every frame.
 */
using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// This class solves the issue of scripted tweens (such as drag tweens/snaps) going nuts
/// because they set the localPosition directly, which bypasses the intermediary
/// Component_DragTween_Throw's lerp, which drags the behind-the-curtains parent object.
/// </summary>
public class Component_LocalPositionFixer : MonoBehaviour
{


    /// <summary>
    /// A reference to this Monster's target GameObject for performing its local position anim.
    /// </summary>
    private GameObject m_localPositionAnimTarget;

    private Component_BaseAnimTween m_baseTween;

    private DrawnObject m_owner;

    private UberBounds m_allowedTweenMovementBounds;

    /// <summary>
    /// Frames to wait before fetching the bounds. Update sets it back to 5 whenever the bounds come
    /// back null, so clamping begins only once bounds exist.
    /// </summary>
    private int m_frameDelay = 5;

    //============================================================
	void Start()
    {
        m_owner = GetComponent<DrawnObject>();
        m_baseTween = GetComponent<Component_BaseAnimTween>();

        if (m_owner == null || m_baseTween == null)
        {
            Destroy(this);
            return;
        }


	    // Read once here, so a later change to the owner's target is not picked up.
	    m_localPositionAnimTarget = m_owner.LocalPositionAnimTarget;
	}

    //============================================================
	void Update()
    {
        // If any reference is lost, the component removes itself instead of clamping against
        // destroyed objects.
        if (m_owner == null || gameObject == null || m_localPositionAnimTarget == null || m_baseTween == null || m_localPositionAnimTarget == null)
        {
            Destroy(this);
            return;
        }

        if (m_frameDelay > 0)
        {
            m_frameDelay--;

            if (m_frameDelay == 0)
            {
                // With the starting value of 5, frames one to four only count down and the fifth
                // fetches the bounds. The return below means even that fifth frame does no
                // clamping.
                m_allowedTweenMovementBounds = m_baseTween.GetMovementBounds();

                if (m_allowedTweenMovementBounds == null)
                {
                    m_frameDelay = 5;
                }
            }

            return;
        }


        // fixX and fixY start at the current values, so an axis already inside the bounds keeps
        // its value.
        bool requiresFix = false;
        float fixX = m_localPositionAnimTarget.transform.localPosition.x;
        float fixY = m_localPositionAnimTarget.transform.localPosition.y;

        // x
        if (m_localPositionAnimTarget.transform.localPosition.x < m_allowedTweenMovementBounds.Left)
        {
            fixX = m_allowedTweenMovementBounds.Left;
            requiresFix = true;
        }
        else if (m_localPositionAnimTarget.transform.localPosition.x > m_allowedTweenMovementBounds.Right)
        {
            fixX = m_allowedTweenMovementBounds.Right;
            requiresFix = true;
        }

        // y
        if (m_localPositionAnimTarget.transform.localPosition.y < m_allowedTweenMovementBounds.Bottom)
        {
            fixY = m_allowedTweenMovementBounds.Bottom;
            requiresFix = true;
        }
        else if (m_localPositionAnimTarget.transform.localPosition.y > m_allowedTweenMovementBounds.Top)
        {
            fixY = m_allowedTweenMovementBounds.Top;
            requiresFix = true;
        }


        // Writes only when an axis was out of range. For example, x = 12 with Right = 10 becomes
        // 10 while y and z stay unchanged.
        if (requiresFix)
        {
            m_localPositionAnimTarget.transform.localPosition = new Vector3(fixX, fixY, m_localPositionAnimTarget.transform.localPosition.z);
        }
	}

}
