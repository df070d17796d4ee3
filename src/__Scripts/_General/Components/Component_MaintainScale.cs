using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// A component to maintain the scale of a transform. Useful for things
/// like stars in the mapscene that scale as they're sent toward the camera.
/// </summary>
public class Component_MaintainScale : MonoBehaviour
{
    private Vector3 m_originalScale;


    //============================================================
    void Start()
    {
        m_originalScale = transform.localScale;
    }

    //============================================================
	void LateUpdate()
    {
        // Runs in LateUpdate, after every Update this frame, so the final scale is the stored base
        // times the zoom factor. A base of 1 and a factor of 2 gives 2.
        transform.localScale = m_originalScale * CameraManager.Instance.ZoomCounteractionScale;
    }

    //============================================================
    public void SetNewScale(Vector3 newScale)
    {
        // Replaces the base scale, which takes effect at the next LateUpdate.
        m_originalScale = newScale;
    }
}
