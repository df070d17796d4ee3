/*
 * Shows as many egg renderers as there are eggs left, reading the starting count from the
 * DrawnObject's remaining taps and updating it on each tap.
 */
using UnityEngine;

public class Component_Nest : MonoBehaviour
{
	public GameObject[] m_eggGameObjectRenderers;

	void Start()
	{
		DrawnObject theObject = this.GetComponent<DrawnObject>();
		if (theObject != null && theObject.HasTapsAvailable)
		{
			UpdateEggVisibility(theObject.m_tapsLeft);
		}
	}

	public void Tapped(int eggsLeftInNest)
	{
		UpdateEggVisibility(eggsLeftInNest);
	}	
	
	/// <summary>
	/// Activates the first eggsLeftInNest entries in array order and hides the rest. With 3
	/// renderers and 2 eggs, the first two show and the third hides; a count of zero or less hides
	/// all of them.
	/// </summary>
	private void UpdateEggVisibility(int eggsLeftInNest)
	{
		int numVisibleEggs = 0;
		foreach (GameObject eggGameObject in m_eggGameObjectRenderers)
		{
			if (eggsLeftInNest > numVisibleEggs)
			{
				eggGameObject.SetActive(true);
				numVisibleEggs++;
			}
			else
			{
				eggGameObject.SetActive(false);
			}
			
		}

	}
}
