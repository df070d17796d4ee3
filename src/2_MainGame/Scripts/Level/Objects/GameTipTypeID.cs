// The tips that the code shows; each name is a Tome Tip ID of the tips sheet.
public enum GameTipTypeID
{
	NONE,
	Tip_DoubleTap,
	Tip_ScreenDragLock,
	Tip_FirstUnfog,
	Tip_InfoBar,
	Tip_LandFull,
	Tip_ImmovableObjects,
	Tip_NonMatchingObjects,
	Tip_CoinsFull,
	Tip_StoneFull,
	Tip_StoneCollected,
	Tip_DragonsChill,
	Tip_AllAsleep,
	Tip_ManySleep,
	Tip_Challenge_Stage1,
	Tip_Challenge_Stage2,
	Tip_Challenge_Stage3,
	Tip_Challenge_Levels_Shop
}
