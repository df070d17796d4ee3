using UnityEngine;

/// <summary>
/// The confirm button that pops up over an object whose taps must be confirmed: tapping it carries out the tap on the
/// object, and the button goes. It also goes when the object does.
/// </summary>
public class Component_ConfirmButton : MonoBehaviour
{
	public DrawnObject forObject;

	void Update()
	{
		if(forObject == null || forObject.IsDying())
		{
			Destroy(gameObject);
		}
	}

	void OnClick()
	{
		if(forObject != null && forObject.IsDying() == false)
		{
			forObject.ConfirmedTap();
		}

		Destroy(gameObject);
	}
}
