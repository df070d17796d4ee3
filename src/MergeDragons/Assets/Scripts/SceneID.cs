// The Unity scenes, by name; SCENE_SWITCH while one scene is being swapped for another.
public enum SceneID
{
	GAME_LOADER,
	Scene_WorldMap,
	Scene_Level,
	SCENE_SWITCH
}
