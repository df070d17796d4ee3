using UnityEngine;

/// <summary>
/// Destroys its object once the given time is up (for effects left behind on their own).
/// </summary>
public class Component_AutoKillTimer : MonoBehaviour
{
    public void Init(float seconds)
    {
        Destroy(gameObject, seconds);
    }
}
