// Fog groups, named in the level maps' "Fog" and "KeyObject" tile properties and the goals sheet.
// The Key_ groups are the Cloud Dungeons, which share their names with CloudDungeonFogGroupID; A is the fog that a goal clears.
public enum FogGroupID
{
	NONE,
	Key_A,
	Key_B,
	Key_C,
	Key_D,
	Key_E,
	Key_F,
	Key_G,
	Key_H,
	Key_I,
	Key_J,
	Key_K,
	Key_L,
	Key_M,
	Key_N,
	A
}
