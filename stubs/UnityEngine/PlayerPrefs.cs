// Stand-in for Unity: UnityEngine.PlayerPrefs, kept in a JSON file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values = new Dictionary<string, object>();

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		internal static void Load()
		{
			s_Values = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				s_Values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)) ?? s_Values;
		}

		public static void Save()
		{
			if (string.IsNullOrEmpty(Application.persistentDataPath))
				return;
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Values));
		}

		public static bool HasKey(string key)
		{
			return s_Values.ContainsKey(key);
		}

		public static void DeleteKey(string key)
		{
			s_Values.Remove(key);
			Save();
		}

		public static void DeleteAll()
		{
			s_Values.Clear();
			Save();
		}

		public static void SetInt(string key, int value)
		{
			s_Values[key] = (long)value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return s_Values.TryGetValue(key, out object value) && value is long l ? (int)l : defaultValue;
		}

		public static void SetFloat(string key, float value)
		{
			s_Values[key] = (double)value;
			Save();
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return s_Values.TryGetValue(key, out object value) && value is double d ? (float)d : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			s_Values[key] = value;
			Save();
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return s_Values.TryGetValue(key, out object value) && value is string s ? s : defaultValue;
		}
	}
}
