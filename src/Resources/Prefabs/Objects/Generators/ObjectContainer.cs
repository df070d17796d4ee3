/*
 * Registers itself with the DrawnObject on its parent during Awake, and lets that owner toggle one
 * assigned child GameObject; each toggle does nothing when no object is assigned.
 */
using UnityEngine;

public class Component_ObjectContainer : MonoBehaviour
{
	
	public GameObject m_object; 

	public DrawnObject m_owner;

    void Awake()
    {
        // Looks only at the direct parent, so the container must sit exactly one level below its
        // DrawnObject. Otherwise an error is shown and m_owner stays null.
        m_owner = transform.parent.gameObject.GetComponent<DrawnObject>();

        if (m_owner != null)
        {
            m_owner.ObjContainer = this;
        }
        else
        {
            GuiManager.ErrorMessage(
                  "Component_ObjectContainer is trying to find its DrawnObject but it cannot find it. "
                + "Make sure this is exactly one step below the DrawnObject in the hierarchy, "
                + "or update the functionality of how we search for the DrawnObject."
            );
        }
    }
	public void SetActive(bool active)
	{
		if (m_object != null) { m_object.SetActive(active); }
	}

	public void ActivateObject()
	{
		if (m_object != null) { m_object.SetActive(true); }
	}
	
	public void DeactivateObject()
	{
		if (m_object != null) { m_object.SetActive(false); }
	}
}
