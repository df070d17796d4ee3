// The start: plays the Unity player's part for the game. It builds the game's first scene, steps the player loop, and
// reads the device's touch screen and buttons from standard input: `frames N`, `tap PATH`, `down X Y`, `move X Y`, `up`,
// `type PATH TEXT`, `choose PATH ITEM`, `back`, `pause`, `resume`, `screen`, `quit`.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

static class Program
{
	const string k_Commands = "commands: frames N, tap PATH, down X Y, move X Y, up, type PATH TEXT, choose PATH ITEM, back, pause, resume, screen, quit";

	/// <summary>The one argument, if given, is the folder of Application.persistentDataPath (the player's save). Every web request
	/// goes to MERGEDRAGONS_SERVER, an address of this machine, where the environment sets it.</summary>
	static int Main(string[] args)
	{
		string persistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MergeDragons");
		Directory.CreateDirectory(persistentDataPath);
		WWW.targetAddress = Environment.GetEnvironmentVariable("MERGEDRAGONS_SERVER") ?? WWW.targetAddress;
		PlayerLoop.Reset(persistentDataPath);
		Scenes.BuildFirstScene();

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
				case "down":
				case "move":
					Finger(argument);
					break;
				case "up":
					Input.LiftFinger();
					PlayerLoop.Step();
					break;
				case "type":
					Type(argument);
					break;
				case "choose":
					Choose(argument);
					break;
				case "back":
					Input.ReleaseKey(KeyCode.Escape);
					PlayerLoop.Step();
					break;
				case "pause":
				case "resume":
					PlayerLoop.Pause(words[0] == "pause");
					break;
				case "screen":
					Console.Write(Screen());
					break;
				case "quit":
					PlayerLoop.Quit();
					return 0;
				default:
					Console.WriteLine(k_Commands);
					break;
			}
		}
		PlayerLoop.Quit();
		return 0;
	}

	/// <summary>A tap on the object at the path, as NGUI gives it: its OnClick.</summary>
	static void Tap(string path)
	{
		GameObject target = Find(path);
		if (target != null)
			target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>The finger down, or moved, at the pixel X Y; then a frame.</summary>
	static void Finger(string argument)
	{
		string[] xy = argument.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		float x, y;
		if (xy.Length != 2 || !float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x) || !float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
		{
			Console.WriteLine("down and move need a pixel: X Y");
			return;
		}
		Input.PutFingerAt(new Vector3(x, y, 0f));
		PlayerLoop.Step();
	}

	/// <summary>The text typed into the input field at the path, then submitted. The path is the words before the last ones that name no object.</summary>
	static void Type(string argument)
	{
		string path;
		string text = SplitPath(argument, out path);
		GameObject target = Find(path);
		UIInput input = target != null ? target.GetComponent<UIInput>() : null;
		if (target == null)
			return;
		if (input == null)
		{
			Console.WriteLine("no text field at " + path);
			return;
		}
		input.value = text;
		input.Submit();
	}

	/// <summary>The item chosen in the popup list at the path.</summary>
	static void Choose(string argument)
	{
		string path;
		string item = SplitPath(argument, out path);
		GameObject target = Find(path);
		UIPopupList popup = target != null ? target.GetComponent<UIPopupList>() : null;
		if (target == null)
			return;
		if (popup == null || !popup.items.Contains(item))
			Console.WriteLine("no popup list at " + path + " with the item " + item);
		else
			popup.value = item;
	}

	/// <summary>The longest start of the words that is the path of an active object; the rest, the text.</summary>
	static string SplitPath(string argument, out string path)
	{
		for (int end = argument.LastIndexOf(' '); end > 0; end = argument.LastIndexOf(' ', end - 1))
			if (FindAtPath(argument.Substring(0, end)) != null)
			{
				path = argument.Substring(0, end);
				return argument.Substring(end + 1);
			}
		path = argument;
		return "";
	}

	static GameObject Find(string path)
	{
		GameObject target = FindAtPath(path);
		if (target == null)
			Console.WriteLine("nothing active at " + path);
		return target;
	}

	/// <summary>The active object at the path as `screen` writes it: `Name#N` is the Nth active sibling of that name, `Name` the first.</summary>
	static GameObject FindAtPath(string path)
	{
		IEnumerable siblings = PlayerLoop.RootGameObjects().ConvertAll(root => root.transform);
		Transform found = null;
		foreach (string part in path.TrimStart('/').Split('/'))
		{
			int hash = part.LastIndexOf('#');
			int place;
			if (hash <= 0 || !int.TryParse(part.Substring(hash + 1), out place))
			{
				hash = part.Length;
				place = 1;
			}
			found = null;
			foreach (Transform sibling in siblings)
				if (sibling.gameObject.activeSelf && sibling.name == part.Substring(0, hash) && --place == 0)
				{
					found = sibling;
					break;
				}
			if (found == null)
				return null;
			siblings = found;
		}
		return found.gameObject;
	}

	/// <summary>The active objects, a line each with its path, the text of its label where it has one, and where a drawn object shows on the screen.</summary>
	static string Screen()
	{
		StringBuilder screen = new StringBuilder();
		Dictionary<string, int> names = new Dictionary<string, int>();
		foreach (GameObject root in PlayerLoop.RootGameObjects())
			if (root.activeInHierarchy)
				Write(root.transform, PlaceOf(root.name, names), screen);
		return screen.ToString();
	}

	/// <summary>The name, and for the second and later active siblings of that name, its place: `Name#2`.</summary>
	static string PlaceOf(string name, Dictionary<string, int> names)
	{
		int place;
		names.TryGetValue(name, out place);
		names[name] = ++place;
		return place == 1 ? name : name + "#" + place;
	}

	static void Write(Transform t, string path, StringBuilder screen)
	{
		screen.Append(path);
		UILabel label = t.GetComponent<UILabel>();
		TextMesh textMesh = t.GetComponent<TextMesh>();
		TMPro.TextMeshPro textMeshPro = t.GetComponent<TMPro.TextMeshPro>();
		string text = label != null ? label.text : textMesh != null ? textMesh.text : textMeshPro != null ? textMeshPro.text : null;
		if (text != null)
			screen.Append("  \"" + text + "\"");
		if (t.GetComponent<DrawnObject>() != null && Camera.main != null)
		{
			Vector3 point = Camera.main.WorldToScreenPoint(t.position);
			screen.Append("  @ " + Mathf.RoundToInt(point.x) + "," + Mathf.RoundToInt(point.y));
		}
		screen.AppendLine();
		Dictionary<string, int> names = new Dictionary<string, int>();
		foreach (Transform child in t)
			if (child.gameObject.activeSelf)
				Write(child, path + "/" + PlaceOf(child.name, names), screen);
	}
}
