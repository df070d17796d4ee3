using UnityEngine;

/// <summary>
/// Bonus points on the board: tapped, they fly to the level's score and are added to it.
/// </summary>
public class Component_PointsObject : MonoBehaviour
{
    public void Event_PointsHitUI()
    {
        DrawnObject drawnObject = GetComponent<DrawnObject>();
        Game.Instance.CurrentLevel.UpdatePointsCount((int)drawnObject.Strength, true);
    }
}
