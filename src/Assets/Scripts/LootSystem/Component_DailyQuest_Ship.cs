using UnityEngine;

/// <summary>
/// Kala's ship, which brings the daily quest to camp: when it spawns, it sails in from the left to where it docks.
/// </summary>
public class Component_DailyQuest_Ship : MonoBehaviour
{
    private static readonly Vector3 k_sailInFromOffset = new Vector3(-6f, 0f, 0f);
    private const float k_sailInSeconds = 2.5f;

    public void SpawnAnimation()
    {
        Vector3 dockPosition = transform.position;
        transform.position = dockPosition + k_sailInFromOffset;

        LeanTween.move(gameObject, dockPosition, k_sailInSeconds).setEase(LeanTweenType.easeOutQuad);
    }
}
