/*
 * Shows the pip with the given count on a shop button, hiding it entirely when the count is zero.
 */
using UnityEngine;
using BrataRen.MergeDragons;

public class Component_NGUI_ShopButton : MonoBehaviour
{
    public GameObject Button_Pip;
    public UILabel Button_PipCount;

    public void SetPipStatus(int count)
    {
        if (count == 0){
            Button_Pip.SetActive(false);
        }
        else {
            Button_Pip.SetActive(true);
            Button_PipCount.text = count.ToString();
        }
    }



}
