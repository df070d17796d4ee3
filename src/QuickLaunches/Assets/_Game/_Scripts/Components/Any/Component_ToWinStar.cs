/*
 * Hover callback on the star that shows the to-win info panel when the pointer enters and hides it
 * when it leaves.
 */
using UnityEngine;

public class Component_ToWinStar : MonoBehaviour
{
	void OnHover(bool isOver)
	{
		if (isOver)
        {
            Singleton<InLevel_UIEventHandler>.Instance.ShowToWinInfoPanel();
        }
        else
        {
            Singleton<InLevel_UIEventHandler>.Instance.HideToWinInfoPanel();
        }
	}
}
