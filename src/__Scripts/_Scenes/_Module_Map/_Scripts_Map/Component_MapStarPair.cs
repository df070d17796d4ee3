using BrataRen.MergeDragons;
using UnityEngine;

/// <summary>
/// This component provides boolean ability to easily toggle between showing
/// the two (unfilled / filled) star sprites for use in UI, etc.
/// </summary>
public class Component_MapStarPair : MonoBehaviour
{

    public GameObject Star_Unfilled;
    public GameObject Star_Filled;

    //========================================
    public void SetStarFill(bool isFilled)
    {
        // After each call exactly one of the two sprites is active. Both fields must be assigned.
        if (isFilled)
        {
            Star_Unfilled.SetActive(false);
            Star_Filled.SetActive(true);
        }
        else
        {
            Star_Unfilled.SetActive(true);
            Star_Filled.SetActive(false);
        }
    }

}
