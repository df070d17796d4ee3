// Stand-in for Unity: UnityEngine.Resources and TextAsset; data files and prefabs (see Prefab.cs) are read from the Resources/ folder beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] m_Bytes;

		public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text))
		{
		}

		internal TextAsset(byte[] bytes)
		{
			m_Bytes = bytes;
		}

		public string text
		{
			get { return Encoding.UTF8.GetString(m_Bytes); }
		}

		public byte[] bytes
		{
			get { return m_Bytes; }
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

		static string Root
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		/// <summary>A prefab at Resources/path.prefab (the same asset each time), else a data file at Resources/path.ext as a TextAsset, or null when there is none.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			string folder = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(folder))
				return null;
			foreach (string file in Directory.GetFiles(folder, Path.GetFileName(path) + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != Path.GetFileName(path))
					continue;
				if (Path.GetExtension(file) == ".prefab")
				{
					if (!systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
						continue;
					if (!s_Prefabs.TryGetValue(file, out GameObject prefab))
						s_Prefabs[file] = prefab = Prefab.Read(Path.GetFileName(path), File.ReadAllText(file));
					return prefab;
				}
				Object asset = new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
				if (systemTypeInstance.IsInstanceOfType(asset))
					return asset;
			}
			return null;
		}

		/// <summary>Forgets the prefabs read so far (the player loop is reset).</summary>
		internal static void UnloadPrefabs()
		{
			s_Prefabs.Clear();
		}
	}
}
