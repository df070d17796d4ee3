using UnityEngine;


// Stores an intent (a target and an action) for a drawn object that has a definition.
// It is to be used by the dragon AI
public class DragonIntent
{
	public DrawnObject			Target;
	public MatchObjectDefinition		TargetDef;
	public MonsterStateID		ActionType;
	
	
	// ----------------------------------------------
	
	
	public DragonIntent(){}
	
	
	// ----------------------------------------------
	
	
	public void Set(DrawnObject target, MonsterStateID actionType)
	{
		// target must be non-null. Its definition is cached so ItemsAvailableForIntent only needs
		// the type.
		Target = target;
		TargetDef = Target.Definition;
		ActionType = actionType;
	}
	
	
	// ----------------------------------------------
	
	
	public bool ItemsAvailableForIntent(MonsterStateID type)
	{
		// Check for type 
		if(Game.InAHomeArea == false)
		{
			return false;
		}

		if(type != ActionType)
		{
			return false;
		}
		
		// Does this target object actually have a definition?
		if(TargetDef == null)
		{
			return false;
		}

		// Are there currently any items on board with the same def as the one this one has an attraction to?
		return (DrawnObject.DrawnObjectLists.ContainsKey(TargetDef));
	}
}
