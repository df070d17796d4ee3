// Steps of a being going to an object and using it (harvest, build, work on, sleep, relax).
public enum BeingSubState_UseObjectStateID
{
	NONE,
	EnRoute,
	JustArrivedAtObject,
	StartUsingObject,
	UsingObject
}

// Steps of a being carrying an item to a free spot and dropping it.
public enum BeingSubState_DropItemID
{
	NONE,
	PausingToThink,
	EnRoute,
	JustArrived
}

// Steps of a being going to a cell and acting on it.
public enum BeingSubState_InteractWithCellID
{
	NONE,
	EnRoute,
	JustArrived,
	Interacting
}

// Steps of a being attacking a target.
public enum BeingSubstate_InBattleID
{
	NONE,
	GetIntoPosition,
	JustArrivedAtTarget,
	Attacking
}
