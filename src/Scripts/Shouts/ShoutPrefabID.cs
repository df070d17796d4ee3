// The floating text prefabs for shouts, by prefab name.
public enum ShoutPrefabID
{
	FloatingTextPro_ShoutYelloPurple,
	FloatingTextPro_ShoutRed
}
