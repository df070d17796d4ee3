// How an object moves to the free cell it is placed on.
public enum ObjectPlacementMoveTypeID
{
	Swoop,
	Jump
}
