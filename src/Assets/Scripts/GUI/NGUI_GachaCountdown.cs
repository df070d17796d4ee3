/*
 * Copies the gacha manager's countdown text into a label every frame.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_GachaCountdown : MonoBehaviour
{
    public UILabel CountdownText;


    void Update()
    {
        CountdownText.text = GGGachaManager.GetGachaCountdownText();
    }
}
