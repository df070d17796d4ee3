// The start's part in loading a scene: the objects that Unity would read from the scene's file, added as the editor saved them:
// the objects every scene has, then the scene's own from its text, Resources/Scenes/<scene>.prefab (see the README).
using System;
using System.IO;
using UnityEngine;

public static class Scenes
{
	/// <summary>The first scene: the cameras, NGUI's root with its camera and the loader, and the game, which lives on through the scenes
	/// with the managers under it; from then on each scene the game loads is built as Unity loads it.</summary>
	public static void BuildFirstScene()
	{
		GameObject mainCamera = PlayerLoop.AddSceneObject("Main Camera", null, typeof(Camera));
		mainCamera.tag = "MainCamera";
		GameObject uiRoot = PlayerLoop.AddSceneObject("UI Root", null, typeof(UIRoot));
		PlayerLoop.AddSceneObject("Camera", uiRoot.transform, typeof(Camera));
		PlayerLoop.AddSceneObject("GameLoader", uiRoot.transform, typeof(GameLoader));
		UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Scenes/Game")).name = "Game";
		PlayerLoop.BuildScene = Build;
	}

	/// <summary>The objects of Scene_WorldMap and Scene_Level: the main camera with the camera manager, NGUI's root with its camera and
	/// panels, then the scene's managers and views.</summary>
	static void Build(string sceneName)
	{
		GameObject mainCamera = PlayerLoop.AddSceneObject("Main Camera", null, typeof(Camera), typeof(CameraManager));
		mainCamera.tag = "MainCamera";
		GameObject uiRoot = PlayerLoop.AddSceneObject("UI Root", null, typeof(UIRoot));
		PlayerLoop.AddSceneObject("Camera", uiRoot.transform, typeof(Camera), typeof(UIPanelManager));
		string sceneText = Path.Combine(AppContext.BaseDirectory, "Resources", "Scenes", sceneName + ".prefab");
		if (File.Exists(sceneText))
			PlayerLoop.AddSceneObjects(sceneName, File.ReadAllText(sceneText));
	}
}
