/*
 * Toggles the free-gacha container every frame to match the gacha manager's free state.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_GachaFree : MonoBehaviour
{
    public GameObject GachaFreeUIContainer;


    void Update ()
    {
        GachaFreeUIContainer.SetActive(GGGachaManager.IsGachaFree());
    }
}
