using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System;
using System.Linq;
using BrataRen;

namespace BrataRen.MergeDragons
{
	// Wraps entire save & load system into static operations to make saving & loading data easier.
	public static class GGSaveLoad 
	{

		#region Constants
		// Local and cloud
		private const string OBJECT_STATES = "_ObjectDefState"; // save state of purchasable objects
		private const string MONSTERS = "_ownedMonsters"; // save state of owned monsters
		private const string METRICS = "_InnerMetrics"; // save state of metric data (currency, shards, etc.)
		private const string HOME_STATS = "_homeStats";
		/// <summary>
		/// Constants are compile-time values, so declaring some below this array is fine. Every
		/// name here needs an entry in saveAccessors, or GetEssentialSaveObjects throws
		/// KeyNotFoundException.
		/// </summary>
		private static readonly string[] essentialFiles = { // save these every time for safety
			MONSTERS, 
			PLAYER, 
			TUTORIAL,
			OBJECT_STATES, 
			METRICS,
			SETTINGS
		};
		/// <summary>
		/// Names with an accessor are serialized from live game state by GetData instead of being
		/// read from disk.
		/// </summary>
		private static readonly Dictionary<string, Func<IBinarySerialization>> saveAccessors = new Dictionary<string, Func<IBinarySerialization>>() {
			{ MONSTERS, OwnedMonsterManager.GetSaveData  }, 
			{ PLAYER, SaveData_PlayerData.GetSaveDataObject },
			{ TUTORIAL, TomeTip.GetSaveDataObject },
			{ OBJECT_STATES, SaveData_ObjectDefState.GetSaveDataObject },
			{ METRICS, InnerMetrics.GetSaveDataObject },
			{ SETTINGS, SaveData_Settings.GetSaveDataObject }
		};

		private const string BRING_HOME = "_BringHome"; // save state of the BringHome feature.
		private const string WORLD_MAP = "_WorldMap" ; // map state
		private const string PLAYER = "_playerData"; // currency, dragon type etc
		private const string SETTINGS = "_Settings"; // Save state for settings such as volume
		private const string TUTORIAL = "Tutorial";
		#endregion Constants

		#region Members
		/// <summary>
		/// Both must be assigned before any save or load call, because they are used without null
		/// checks.
		/// </summary>
		public static GGCloudSaveManager cloudManager;
		public static GGLocalSaveManager localManager;
		#endregion Members

		#region Methods

		#region Cloud Save/Load/Replace Functions
		// Ensures cloud save is safe to begin. Updates the pending datas and saves those to cloud.
		public static void CloudSave(Dictionary<string, byte[]> data, Action<bool> callback) {
			// Pending entries are added to the caller's dictionary, so the caller sees it grow.
			if (cloudManager.CanSave()) {
				Debug.Log($"[Save] Will try doing cloud save for {data.Count} files.");

				// Get pending datas that wasn't in data. These are old saves that were never sent to the cloud.
				var pendingData = GetCloudPendingData(data.Keys);
				Debug.Log($"[Save] There are {pendingData.Count} pending data that will also be saved.");
				
				// Add those to parameter datas and serialize
				foreach (var kvp in pendingData) {
					// Pending names already in data were filtered out by GetCloudPendingData, so
					// this Add cannot collide.
					data.Add(kvp.Key, kvp.Value);
				}

				// If this is the case, there is nothing to save for now. Return.
				if (data.Count == 0) {
					Debug.Log($"[Save] There is no data to be saved to cloud.");
					return;
				}

				// Null entries, as sent by Delete, stay null after encoding.
				var serialized = SerializeBase64(data);

				// Send them up
				cloudManager.Save(serialized, true, (bool success) => {
					// Check if everything is saved. If so, save pending data to cloud.
					if (success) {
						// After a successful send, anything still pending is pushed, and the
						// callback goes to that call so it fires once.
						CloudSavePending(callback);
					}
					else {
						if (callback != null) {
							callback(success);
						}
					}
				});
			}
			else {
				Debug.Log($"[Save] Cannot do cloud save right now.");
			}
		}

		// Gathers all the local save files and sends them to the cloud one-by-one.
		// This should be used after an account change. Saves from the older account should replace everything for the new account.
		public static void CloudSaveAll(Action<bool> callback = null) {
			if (cloudManager.CanSave()) {
				Debug.Log($"[Save] Saving all save data to cloud.");
				// Values that failed to read are null here and stay null after SerializeBase64.
				var allData = localManager.LoadAll();
				cloudManager.Save(SerializeBase64(allData), false, callback);
			}
			else {
				Debug.Log($"[Save] Cannot do cloud save all right now.");
				callback?.Invoke(false);
			}
		}

		// Start from root. Check pending files. Open those as data and put serialized data to the pack.
		// Send that up to the cloud.
		public static void CloudSavePending(Action<bool> callback = null) {
			if (cloudManager.CanSave()) {
				// An empty exclusion list means every pending name is gathered.
				var pendingData = GetCloudPendingData(new string[] { });
				if (pendingData.Count > 0) {
					Debug.Log($"[Save] Saving {pendingData.Count} pending data to cloud.");
					var serialized = SerializeBase64(pendingData);
					cloudManager.Save(serialized, true, callback);
				}				
				else {
					Debug.Log($"[Save] There is no pending data to save.");
					callback?.Invoke(true);
				}
			}
			else {
				Debug.Log($"[Save] Cannot do cloud save pending right now.");
				callback?.Invoke(false);
			}
		}
		#endregion Save Functions

		#region Local Save Functions
		// Will save data to local & cloud for specific level
		public static void SaveEssentials() {
			Debug.Log("[Save] Saving essentials.");
			var essentials = GetEssentialSaveObjects();
			Save(essentials);
		}
		/// <summary>
		/// Level file names must not equal an essential name: a level ID of "Tutorial" would make
		/// Add throw ArgumentException.
		/// </summary>
		public static void SaveLevel(Level level) {
			Debug.Log($"[Save] Saving level {level.ID}.");

			// Get essential save objects
			var saveObjs = GetEssentialSaveObjects();

			// Get Level save object
			SaveData_Level lvl = level.GetSaveDataObject();
			saveObjs.Add(GetLevelFileName(level.ID), lvl);

			// Get Level stats save object
			SaveData_LevelStats lvlStats = level.Data.GetSaveDataObject();
			saveObjs.Add(GetLevelStatsFileName(level.ID), lvlStats);

			Save(saveObjs);
		}
		public static void SaveCamp(Level camp) {
			Debug.Log("[Save] Saving camp.");

			// Get essential save objects
			var saveObjs = GetEssentialSaveObjects();

			// Get Level save object
			SaveData_Level lvl = camp.GetSaveDataObject();
			saveObjs.Add(GetLevelFileName(camp.ID), lvl);

			// Get Level stats save object
			SaveData_LevelStats lvlStats = camp.Data.GetSaveDataObject();
			saveObjs.Add(GetLevelStatsFileName(camp.ID), lvlStats);

			// Get Home stats save object
			SaveData_HomeStats homeStats = camp.GetHomeStatsSaveDataObject();
			// The key is the ID plus "_homeStats", e.g. "L1_homeStats".
			saveObjs.Add(GetCampStatsFileName(camp.ID), homeStats);

			Save(saveObjs);
		}
		// Replace all local save data with data from cloud
		public static bool ReplaceSave(string cloudJson) {
			Debug.Log($"[Save] Replacing save");

			// Expects a JSON object that maps save names to Base64 strings.
			var dataDictionary = GGJson.Deserialize<Dictionary<string, string>>(cloudJson);
			if (dataDictionary == null) {
				Debug.Log($"[Save] Couldn't deserialize data");
				return false;
			}

			// Save to a different location
			string newSaveDirectory = GGSaveDirectory.GetNewName();
			var newManager = new GGLocalSaveManager(newSaveDirectory);

			// Serializes cloud data to save folder.
			foreach (var kvp in dataDictionary) {
				// Don't save nulls
				if (kvp.Value == null) {
					Debug.Log($"[Save] Received null value for {kvp.Key}. Skipping...");
					continue;
				}
				
				var name = kvp.Key;
				// Invalid Base64 throws FormatException, which is not caught here.
				byte[] bytes = Convert.FromBase64String(kvp.Value);

				// Save to new folder first. That way, we can always restore old save if something goes wrong.
				bool save = newManager.Save(bytes, name);
				// Abort operation if failed.
				if (save == false) {
					// On this path the current folder and localManager are left unchanged, and the
					// partly written new folder stays on disk.
					Debug.Log($"[Save] IO fail");
					return false;
				}
			}

			// At this point the save was successful and everything new is correctly saved.

			// From now on that directory will be used as save directory and its directory name will be saved to PlayerPrefs.
			GGSaveDirectory.Change(newSaveDirectory);
			Debug.Log($"[Save] Changed save folder from {GGSaveDirectory.previous} to {GGSaveDirectory.current}.");
			
			// This runs on the old manager before it is replaced, so the previous folder is the
			// one emptied, not the new one.
			localManager.DeleteAll();
			// The delete is not recursive, so it fails if anything other than save files remains.
			// DeletePrevious runs only when the folder was removed.
			bool deleteFolder = localManager.DeleteFolder(false);
			if (deleteFolder) {
				GGSaveDirectory.DeletePrevious();
			}

			// Assign new manager
			localManager = newManager;
			Debug.Log($"[Save] Successfully replaced local save files");

			return true;
		}

		// Save functions
		public static void SavePlayerData(SaveData_PlayerData data) {
			Save(data, PLAYER);
		}
		public static SaveData_PlayerData LoadPlayerData() {
			return Load<SaveData_PlayerData>(PLAYER);
		}

		// Owned dragons
		public static void SaveMonsters(SaveData_OwnedMonsters data) {
			Save(data, MONSTERS);
		}
		public static SaveData_OwnedMonsters LoadMonsters() {
			return Load<SaveData_OwnedMonsters>(MONSTERS);
		}

		// game levels
		public static void SaveLevelData(SaveData_Level data, string levelId) {
			Save(data, GetLevelFileName(levelId));
		}
		public static bool HasLevelData(string levelId) {
			// This matches the saved level file because GetLevelFileName returns the ID unchanged.
			return localManager.Has(levelId);
		}
		public static void DeleteLevelData(string levelId) {
			Delete(GetLevelFileName(levelId));
		}
		public static SaveData_Level LoadLevelData(string levelId) {
			return Load<SaveData_Level>(GetLevelFileName(levelId));
		}
		public static SaveData_LevelVersion LoadLevelVersion(string levelId) {
			// Reads the same file as LoadLevelData, deserialized as SaveData_LevelVersion.
			return Load<SaveData_LevelVersion>(GetLevelFileName(levelId));
		}

		// level stats
		public static void SaveLevelStats(SaveData_LevelStats data, string levelId) {
			Save(data, GetLevelStatsFileName(levelId));
		}
		public static SaveData_LevelStats LoadLevelStats(string levelId) {
			return Load<SaveData_LevelStats>(GetLevelStatsFileName(levelId));
		}

		// Home stats
		public static void SaveHomeStats(string levelId, SaveData_HomeStats data) {
			Save(data, GetCampStatsFileName(levelId));
		}
		public static SaveData_HomeStats LoadHomeStats(string levelId) {
			return Load<SaveData_HomeStats>(GetCampStatsFileName(levelId));
		}

		// bring home
		public static void DeleteBringHomeData() {
			Delete(BRING_HOME);
		}
		public static void SaveBringHomeData(SaveData_BringHome data) {
			Save(data, BRING_HOME);
		}
		public static SaveData_BringHome LoadBringHomeData() {
			return Load<SaveData_BringHome>(BRING_HOME);
		}

		// metrics
		public static void SaveMetrics(SaveData_InnerMetrics data) {
			Save(data, METRICS);
		}
		public static SaveData_InnerMetrics LoadMetrics() {
			return Load<SaveData_InnerMetrics>(METRICS);
		}

		// marketplace objects
		public static void SaveObjectStates(SaveData_ObjectDefState data) {
			Save(data, OBJECT_STATES);
		}
		public static SaveData_ObjectDefState LoadObjectStates() {
			return Load<SaveData_ObjectDefState>(OBJECT_STATES);
		}

		// map
		public static void SaveWorldMap(SaveData_Map_World data)
		{
			Save(data, WORLD_MAP);
		}
		public static SaveData_Map_World LoadWorldMap()
		{
			SaveData_Map_World data = Load<SaveData_Map_World>(WORLD_MAP);
			return data;
		}

		/// <summary>
		/// settings
		/// </summary>
		public static void SaveSettings(SaveData_Settings data)
		{
			Save(data, SETTINGS);
		}
		public static SaveData_Settings LoadSettings()
		{
			return Load<SaveData_Settings>(SETTINGS);
		}

		/// <summary>
		/// Tutorial
		/// </summary>
		public static void DeleteTutorial()
		{
			Delete(TUTORIAL);
		}
		public static void SaveTutorial(SaveData_Tutorial data)
		{
			Save(data, TUTORIAL);
		}
		public static SaveData_Tutorial LoadTutorial()
		{
			return Load<SaveData_Tutorial>(TUTORIAL);
		}

		#endregion // Save+Load functions

		//______________PRIMARY SAVE FUNCTIONS____________________

		// Save specific objects under name. They are serialized to binary then byte-serialized.
		private static void Save(Dictionary<string, IBinarySerialization> saveObjs) {
			// Will be saved to cloud afterwards
			var cloudData = new Dictionary<string, byte[]>();

			// Serialize all saveobjects
			foreach (var kvp in saveObjs) {
				var name = kvp.Key;
				var saveObj = kvp.Value;
				
				byte[] bytes = Serialize(saveObj);
				if (bytes == null) {
					Debug.Log($"[Save] Failed to serialize {name}");
					// A failed serialization skips only this name, and the rest are still saved.
					continue;
				}

				// Save to local file first
				bool isSaveSuccessful = localManager.Save(bytes, name);

				// If save is successful, keep track of this for cloud save
				if (isSaveSuccessful) {
					// Data that failed to save locally is left out of this cloud batch.
					cloudData.Add(name, bytes);
				}
			}

			// Called even when cloudData is empty, so pending entries still get sent.
			CloudSave(cloudData, null);
		}
		private static void Save(IBinarySerialization data, string name) {
			Save(new Dictionary<string, IBinarySerialization>{{ name, data }});
		}

		private static T Load<T>(string name) where T : IBinarySerialization, new() {
			byte[] bytes = localManager.Load(name);
			// We couldn't load any local save file
			if (bytes == null) {
				// Reached when neither the main nor the temp file could be read.
				return default(T);
			}

			// Successfully found a regular save file.
			var data = Deserialize<T>(bytes);
			if (data == null) {
				Debug.Log($"[Save] Error while deserializing {name}.");
			}
			// After a deserialize failure this is default, so callers see the same result as for a
			// missing file.
			return data;
		}

		// Delete save file
		private static void Delete(string name) {
			localManager.Delete(name);
			// The name is sent with a null value, and SerializeBase64 keeps it null.
			CloudSave(new Dictionary<string, byte[]>{ {name, null} }, null);
		}
		#endregion Methods

		#region Helpers
		// These are serialized/saved all the time.
		private static Dictionary<string, IBinarySerialization> GetEssentialSaveObjects() {
			var saveObjs = new Dictionary<string, IBinarySerialization>();
			foreach (var fileName in essentialFiles) {
				// Each accessor is called, which takes a snapshot of the current state.
				var saveObj = saveAccessors[fileName]();
				saveObjs.Add(fileName, saveObj);
			}
			return saveObjs;
		}

		// Gets the data mapped to file name key pairs for pending cloud saves
		private static Dictionary<string, byte[]> GetCloudPendingData(IEnumerable<string> except) {
			var pending = cloudManager.pendingData;
			// Except also drops duplicate names.
			var diff = pending.Except(except);
			var data = new Dictionary<string, byte[]>();
			foreach (var fileName in diff) {
				// Names whose data is null are skipped.
				var bytes = GetData(fileName);
				if (bytes == null) {
					Debug.Log($"[Save] Failed to serialize {fileName} for cloud save. Skipping.");
					continue;
				}
				data.Add(fileName, bytes);
			}
			return data;
		}

		// Gets the data in a serialized, binary format A save or load could be triggered when something has changed
		// after the last save, though. We get the serialized form is we can to use in cloud saves or when saving local.
		private static byte[] GetData(string name) {
			// Has an accessor? We might be in editor of a new addition. Create the data from existing data structure.
			if (saveAccessors.ContainsKey(name)) {
				// Live state is used, so the result can differ from what is on disk.
				var saveObj = saveAccessors[name]();
				// Serialize into bytes to save directly
				return Serialize(saveObj);
			}
			else {
				// Load the file from disk. This might be empty file.
				return localManager.Load(name);
			}
		}

		// Convert all data objects for this saveId to base 64 to support no-SQL. Null value could mean deletion.
		private static Dictionary<string, string> SerializeBase64(Dictionary<string, byte[]> bytes) {
			var serialized = new Dictionary<string, string>();
			foreach (var kvp in bytes) {
				var key = kvp.Key;
				// A null value passes through, so deletions survive encoding. For example, bytes
				// {1, 2, 3} encode to "AQID".
				var value = kvp.Value == null ? null : Convert.ToBase64String(kvp.Value);
				serialized.Add(key, value);
			}
			return serialized;
		}

		// Serialize saveable objectS
		private static byte[] Serialize(IBinarySerialization obj) {
			try {
				MemoryStream stream = new MemoryStream();
				BinaryWriter writer = new BinaryWriter(stream);
				// Disposing closes the BinaryWriter and the MemoryStream. ToArray is taken inside
				// the block, after Save flushes.
				using (var bw = new GGBinaryWriter(writer)) {
					// Any exception from obj.Write is logged and gives null.
					obj.Write(bw);
					bw.Save(false);
					return stream.ToArray();
				}
			}
			catch (Exception exc) {
				Debug.LogException(exc);
				return null;
			}
		}

		// Deserialize saveable object
		private static T Deserialize<T>(byte[] data) where T : IBinarySerialization, new() {
			// Deserialize data from byte array
			try {
				using (var reader = new GGBinaryReader(data)) {
					T obj = new T();
					// Reading past the end or reading an unsupported type throws, and the catch
					// returns default.
					obj.Read(reader);
					return obj;
				}
			}
			catch (Exception exc) {
				Debug.LogException(exc);
				return default(T);
			}
		}

		// These file name generators below are static to make sure the naming convention is the same throughout the code.
		private static string GetLevelFileName(string levelId) {
			// The level file name is the ID itself, e.g. "L1", and its stats file is "L1_stats".
			return levelId;
		}
		private static string GetLevelStatsFileName(string levelId) {
			return levelId + "_stats";
		}
		private static string GetCampStatsFileName(string levelId) {
			return levelId + HOME_STATS;
		}
		#endregion Helpers
	}
}
