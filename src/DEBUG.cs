/// <summary>
/// The developers' debug switches, read across the game. All are off in the shipped game.
/// </summary>
public static class DEBUG
{
	// Data loading
	public static bool AllowCrashIntoDataLoading = false;			// let data-loading exceptions through instead of reporting them
	public static bool CheckErrors_ThisIsASlowOperation = false;
	public static bool PrintLootTables = false;
	public static bool LogRecipes = false;

	// Levels and the world map
	public static bool UnlockAllLevels = false;
	public static bool CameraDebugCoordsEnabled = false;
	public static bool CameraDebugStateEnabled = false;
	public static bool Tips_AllowRepeats = false;

	// Board and objects
	public static bool DisableMatching = false;
	public static bool EnemiesOff = false;
	public static bool ForceAllMonstersToRelax = false;
	public static bool ForceAllMonstersToSleep = false;
	public static bool PrintObjectCreation = false;
	public static bool PrintObjectCreationTimes = false;
	public static bool PrintObjectDestruction = false;
	public static bool PrintClickedObjects = false;
	public static bool PrintHarvestableCount = false;

	// Application
	public static bool PrintSaveLoadMessages = false;
	public static bool PrintDebugLogMessages = false;
	public static bool PrintBackButtonStack = false;
	public static bool SkipApplicationPauseEventInEditor = false;
}
