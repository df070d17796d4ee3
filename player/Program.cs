// The start: plays the Unity player's part for the game. It builds the game's first scene, steps the player loop, and
// reads the device's touch screen from standard input: `frames N`, `tap PATH`, `screen`, `quit`.
using System;
using System.IO;
using System.Text;
using UnityEngine;

static class Program
{
	/// <summary>The one argument, if given, is the folder of Application.persistentDataPath (the player's save).</summary>
	static int Main(string[] args)
	{
		string persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MergeDragons");
		Directory.CreateDirectory(persistentDataPath);
		PlayerLoop.Reset(persistentDataPath);
		BuildFirstScene();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				continue;
			string argument = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "frames":
					int frames;
					if (!int.TryParse(argument, out frames) || frames < 0)
						Console.WriteLine("frames needs a number of frames");
					else
						PlayerLoop.Step(frames);
					break;
				case "tap":
					Tap(argument);
					break;
				case "screen":
					Console.Write(Screen());
					break;
				case "quit":
					PlayerLoop.Quit();
					return 0;
				default:
					Console.WriteLine("commands: frames N, tap PATH, screen, quit");
					break;
			}
		}
		PlayerLoop.Quit();
		return 0;
	}

	/// <summary>The objects the first scene holds: the cameras, NGUI's root with its camera, the loader, and the game, which lives on through the scenes.</summary>
	static void BuildFirstScene()
	{
		GameObject mainCamera = PlayerLoop.AddSceneObject("Main Camera", null, typeof(Camera));
		mainCamera.tag = "MainCamera";
		GameObject uiRoot = PlayerLoop.AddSceneObject("UI Root", null, typeof(UIRoot));
		PlayerLoop.AddSceneObject("Camera", uiRoot.transform, typeof(Camera));
		PlayerLoop.AddSceneObject("GameLoader", uiRoot.transform, typeof(GameLoader));
		PlayerLoop.AddSceneObject("Game", null, typeof(Game), typeof(Component_SurvivesBetweenScenes));
	}

	/// <summary>A tap on the object at the path, as NGUI gives it: its OnClick.</summary>
	static void Tap(string path)
	{
		GameObject target = GameObject.Find(path);
		if (target == null)
			Console.WriteLine("nothing active at " + path);
		else
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The active objects, a line each with its path, and the text of its label where it has one.</summary>
	static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		foreach (GameObject root in PlayerLoop.RootGameObjects())
			if (root.activeInHierarchy)
				Write(root.transform, root.name, screen);
		return screen.ToString();
	}

	static void Write(Transform t, string path, StringBuilder screen)
	{
		UILabel label = t.GetComponent<UILabel>();
		screen.AppendLine(label != null ? path + "  \"" + label.text + "\"" : path);
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Write(child, path + "/" + child.name, screen);
	}
}
