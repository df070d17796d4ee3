/*
 * Holds editor references to glass and crack sprites and an explosion parent; it has no logic.
 */
using UnityEngine;
using I2.Loc;

public class ProgressionDupe : MonoBehaviour
{
    public SpriteRenderer glass, cracks;
    public GameObject explosionParent;
}
