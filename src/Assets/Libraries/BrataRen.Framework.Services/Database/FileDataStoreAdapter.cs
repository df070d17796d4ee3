using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

using Newtonsoft.Json;
using UnityEngine;

namespace BrataRen.Framework.Services.Database
{
	/// <summary>
	/// Keeps the values in a file in the application's persistent data folder, each with its type so it reads back as it was set.
	/// </summary>
	public class FileDataStoreAdapter : IDataStoreAdapter
	{
		private readonly string filePath;

		// key -> [type name, value as invariant text]
		private Dictionary<string, string[]> entries;

		public FileDataStoreAdapter (string i_fileName)
		{
			filePath = Path.Combine (Application.persistentDataPath, i_fileName);
			Load ();
		}

		public void SetInt (object key, int valueToSet, bool flush)
		{
			Put (key, "int", valueToSet.ToString (CultureInfo.InvariantCulture));
		}

		public void SetLong (object key, long valueToSet, bool flush)
		{
			Put (key, "long", valueToSet.ToString (CultureInfo.InvariantCulture));
		}

		public void SetFloat (object key, float valueToSet, bool flush)
		{
			Put (key, "float", valueToSet.ToString ("R", CultureInfo.InvariantCulture));
		}

		public void SetString (object key, string valueToSet, bool flush)
		{
			Put (key, "string", valueToSet);
		}

		public void SetBool (object key, bool valueToSet, bool flush)
		{
			Put (key, "bool", valueToSet ? "true" : "false");
		}

		public object this [object key] {
			set {
				if (value is int) {
					SetInt (key, (int)value, false);
				} else if (value is long) {
					SetLong (key, (long)value, false);
				} else if (value is float) {
					SetFloat (key, (float)value, false);
				} else if (value is bool) {
					SetBool (key, (bool)value, false);
				} else {
					SetString (key, value == null ? null : Convert.ToString (value, CultureInfo.InvariantCulture), false);
				}
			}
		}

		public object this [object key, object defaultValue] {
			get {
				string[] entry;
				if (!entries.TryGetValue (key.ToString (), out entry)) {
					return defaultValue;
				}
				switch (entry [0]) {
				case "int":
					return int.Parse (entry [1], CultureInfo.InvariantCulture);
				case "long":
					return long.Parse (entry [1], CultureInfo.InvariantCulture);
				case "float":
					return float.Parse (entry [1], CultureInfo.InvariantCulture);
				case "bool":
					return entry [1] == "true";
				default:
					return entry [1];
				}
			}
		}

		public object[] GetKeys ()
		{
			object[] keys = new object[entries.Count];
			int i = 0;
			foreach (string key in entries.Keys) {
				keys [i++] = key;
			}
			return keys;
		}

		public void Remove (object key)
		{
			entries.Remove (key.ToString ());
			PersistData ();
		}

		public void DeleteAll ()
		{
			entries.Clear ();
			PersistData ();
		}

		public void PersistData ()
		{
			Directory.CreateDirectory (Path.GetDirectoryName (filePath));
			File.WriteAllText (filePath, JsonConvert.SerializeObject (entries));
		}

		private void Put (object key, string typeName, string value)
		{
			entries [key.ToString ()] = new string[] { typeName, value };
			PersistData ();
		}

		private void Load ()
		{
			if (File.Exists (filePath)) {
				entries = JsonConvert.DeserializeObject<Dictionary<string, string[]>> (File.ReadAllText (filePath));
			}
			if (entries == null) {
				entries = new Dictionary<string, string[]> ();
			}
		}
	}
}
