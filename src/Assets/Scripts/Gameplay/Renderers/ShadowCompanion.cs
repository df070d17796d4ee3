/*
 * Turns its own game object on or off, so hiding it also hides everything under it.
 */
using UnityEngine;

public class ShadowCompanion : MonoBehaviour
{

    void Start()
    {}


    public void TurnOffShadow()
    {
        this.gameObject.SetActive(false);
    }

    public void TurnOnShadow()
    {
        this.gameObject.SetActive(true);
    }

}
