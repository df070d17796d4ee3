/*
 * Exit-confirmation modal that forwards each button press to a callback set through Init; a button
 * whose callback was never set does nothing.
 */
using UnityEngine;

public class Modal_ChallengeExit : MonoBehaviour
{
	private System.Action onShopClicked;
	private System.Action onTimeClicked;
	private System.Action onExitClicked;
	
	public void Init(System.Action onShopClicked, System.Action onTimeClicked, System.Action onExitClicked)
	{
		this.onShopClicked = onShopClicked;
		this.onTimeClicked = onTimeClicked;
		this.onExitClicked = onExitClicked;
	}
	
	public void OnShopClicked()
	{
		if(onShopClicked != null) onShopClicked();
	}
	
	public void OnBuyTimeClicked()
	{
		if(onTimeClicked != null) onTimeClicked();
	}
	
	public void OnExitAnywayClicked()
	{
		if(onExitClicked != null) onExitClicked();
	}
	
	public void OnCancelClicked()
	{
		// Cancel calls no callback and just deactivates this object.
		gameObject.SetActive(false);
	}
}
