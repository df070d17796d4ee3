public enum MonsterStateID
{
	Idle,
	Harvest,
	Build,
	WorkOn,
	DropItem,
	Attack,
	Wander,
	Sleep,
	Relax
}
