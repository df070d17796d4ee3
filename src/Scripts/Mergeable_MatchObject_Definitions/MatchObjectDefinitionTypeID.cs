// NONE for objects that are not beings.
public enum MatchObjectDefinitionTypeID
{
	NONE,
	Monster,
	Enemy
}
