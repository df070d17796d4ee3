using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stops us from swiping various things while a modal is open.
/// </summary>
public class Component_NGUI_IsModal : MonoBehaviour
{
	/// <summary>
	/// The counter and the pauser set stay balanced only when Game.InWorld has the same value at
	/// enable and at disable.
	/// </summary>
	void OnEnable()
	{
		if(Game.InWorld) 
		{
			Game.NumModalsShowingOnWorldMap++;
		}
		else
		{
			// Without a current level there is nothing to pause, and OnDisable skips the removal
			// in the same way.
			if(Game.Instance.CurrentLevel == null)
			{
				return;	
			}
			Game.Instance.CurrentLevel.ActivePausers.Add(this);
		}
	}

	void OnDisable()
	{
		if(Game.InWorld) 
		{
			Game.NumModalsShowingOnWorldMap--;
		}
		else
		{
			if(Game.Instance.CurrentLevel == null)
			{
				return;	
			}
			Game.Instance.CurrentLevel.ActivePausers.Remove(this);
		}
	}
}
