/*
 * Drives one uber-shop tab's visuals: selecting shows the highlight sprite and arrow together, and
 * disabling swaps the icon for the locked container, which may be absent.
 */
using I2.Loc;
using UnityEngine;

public class Component_NGUI_UberShop_Tab : MonoBehaviour
{
	public UISprite SelectedSprite;
	public UISprite Arrow;
	public GameObject LockedContainer;
	public GameObject Icon;

	public void SetSelected(bool isSelected)
	{
		SelectedSprite.gameObject.SetActive(isSelected);
		Arrow.gameObject.SetActive(isSelected);
	}

	public void SetIsDisabled(bool isDisabled)
	{
		if (LockedContainer != null)
		{
			LockedContainer.SetActive(isDisabled);
		}

        Icon.SetActive(!isDisabled);
	}
}
