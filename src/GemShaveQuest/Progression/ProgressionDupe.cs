using UnityEngine;
using Stores;
using Stores.Events;
using I2.Loc;

public class ProgressionDupe : MonoBehaviour
{
    public SpriteRenderer glass, cracks;
    public GameObject explosionParent;
}
