public enum GameStateID
{
	NULL,
	LoadingWorldMap,
	WorldMap,
	LoadingLevel,
	InLevel
}
