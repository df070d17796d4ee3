/// <summary>
/// Removal of objects once too many of them gather. Nothing of it lasts from one scene to the next.
/// </summary>
public static class CriticalMassRemoval
{
	/// <summary>
	/// Called when a new scene starts. No object of the old scene is kept here, so there is nothing to reset.
	/// </summary>
	public static void SceneChangeCleanup()
	{
	}
}
