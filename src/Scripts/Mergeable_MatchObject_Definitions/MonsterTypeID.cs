// Named in the monster sheet's "Type" column. RANDOM: any type.
public enum MonsterTypeID
{
	NONE,
	Normal,
	Harvester,
	Builder,
	Defender,
	Zoomer,
	RANDOM
}
