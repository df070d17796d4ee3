using UnityEngine;

/// <summary>
/// Marks the sprite inside a loot orb that shows the treasure held in it.
/// </summary>
public class InnerSprite : MonoBehaviour
{
}
