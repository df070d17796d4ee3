// Who chose what a being is doing: Idle (resting at its home), Autonomous (its own choice)
// or UserDirected (the player dropped it on its target). User-directed work may take the place of idle work.
public enum AutonomyLevelID
{
	Idle,
	Autonomous,
	UserDirected
}
