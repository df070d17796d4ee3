// Saved by name. None: the scenario has no onslaught.
public enum OnslaughtStateID
{
    None,
    BetweenWaves,
    Wave
}
