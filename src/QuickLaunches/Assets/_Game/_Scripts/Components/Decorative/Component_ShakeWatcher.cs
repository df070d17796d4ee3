/*
 * Each Update stores how far the object's local position moved in x and y since the previous
 * frame, in the public ShakeAmountThisFrame.
 */
using UnityEngine;
public class Component_ShakeWatcher : MonoBehaviour
{
    private Vector2 m_lastFramePosition;
    public Vector2 ShakeAmountThisFrame = Vector2.zero;

    void Start()
    {
        // Records a baseline so the first Update measures motion since Start.
        RecordPosition();
    }

    void Update()
    {
        // Uses local position, so a moving parent does not count as shake.
        ShakeAmountThisFrame = new Vector2(gameObject.transform.localPosition.x - m_lastFramePosition.x,
                                           gameObject.transform.localPosition.y - m_lastFramePosition.y);
        RecordPosition();
    }

    void RecordPosition()
    {
        m_lastFramePosition = new Vector2(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y);
    } 


}
