using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace BrataRen.MergeDragons {
	/// <summary>
	/// Stores each named save as "&lt;name&gt;.txt", with a temporary "&lt;name&gt;_TEMP.txt"
	/// beside it, in a folder under Application.persistentDataPath.
	/// </summary>
	public class GGLocalSaveManager
	{
		public readonly string saveDirectory;

		/// <summary>
		/// Changing these fields changes every path built afterwards, so files saved under the old
		/// names are no longer found.
		/// </summary>
		public string EXTENSION = "txt";
		public string SUFFIX_TEMP = "_TEMP";

		public GGLocalSaveManager(string saveDirectory) {
			this.saveDirectory = saveDirectory;
		}

		// Normal cases: Create a temp save first and delete the old save. Move it from temp to save.
		// Unexpected app kill: Save abort while saving temp. Main file remains intact.
		// Unexpected app kill: Save abort after deleting main file but before saving or deleting temp. Temp saved on next save/load.
		public bool Save(byte[] data, string name) {
			// Save directory is created when saving for the first time.
			if (!GGFileHandler.ExistsFolder(GetSavePath())) {
				Debug.Log($"[Local Save] Creating save folder.");
				GGFileHandler.CreateFolder(GetSavePath());
			}

			string tempPath = GetTempPath(name);
			string filePath = GetFilePath(name);

			bool exists = GGFileHandler.Exists(filePath);
			bool existsTemp = GGFileHandler.Exists(tempPath);

			// Only a temp file exists: save directly to the main file
			if (!exists && existsTemp) {
				Debug.Log($"[Local Save] There is no save file or temp. Saving directly.");
				return GGFileHandler.Write(filePath, data);
			}
			
			// We delete the temp file no matter what since it's an inconsistent state. (Case: Save abort while writing temp)
			GGFileHandler.Delete(tempPath);

			// Save to temp first
			bool saveTempSuccess = GGFileHandler.Write(tempPath, data);

			// If temp save failed, abort the whole operation
			if (!saveTempSuccess) {
				Debug.LogError($"[Local Save] Save operation failed for {name}.");
				return false;
			}
			// At this point: temp file is always newer. (primary and temp files both exist or only temp exists)!
			
			// We have newer temp file. Remove the save file and secure the save.
			GGFileHandler.Delete(filePath);

			// Move temp file to main save file
			bool moveSuccess = GGFileHandler.Move(tempPath, filePath);

			// Temp file remains on next save/load. (Case: App got killed after deleting main file but before saving or deleting temp) 	
			if (!moveSuccess) {
				// Move fails when the destination exists, which is why the main file is deleted
				// just before it. If it fails here, only the temp file holds the new data.
				Debug.Log($"[Local Save] Move operation failed for {name}.");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Prefers the main file, and falls back to the temp file and promotes it to main. Returns
		/// null when neither exists or the temp read fails.
		/// </summary>
		public byte[] Load(string name) {
			string filePath = GetFilePath(name);
			// Cleared next save/load. (Case: App got killed after 'moving' temp to main but before deleting temp)
			if (GGFileHandler.Exists(filePath)) {
                var fileData = GGFileHandler.Read(filePath);
                // A main file that exists but cannot be read falls through to the temp file.
                if (fileData != null) {
                    return fileData;
                }
            }

			string tempPath = GetTempPath(name);
			Debug.Log($"[Local Save] Cannot load {tempPath}. There is no save or temp file.");

            if (!GGFileHandler.Exists(tempPath)) {
                Debug.Log($"[Local Save] Cannot load {name}. There is no save or temp file.");
                return null;
            }

            var tempBytes = GGFileHandler.Read(tempPath);
            // If the main file still exists, this move fails, but the temp bytes are returned
            // anyway.
            bool moveSuccess = GGFileHandler.Move(tempPath, filePath);

            if (!moveSuccess) {
                Debug.Log($"[Local Save] Moving operation failed while loading for {name}.");
            }
            Debug.Log($"[Local Save] Moved {name} temp as primary save.");
            return tempBytes;
		}

		/// <summary>
		/// Keys are file names without extension or temp suffix. A temp file is used only when its
		/// main file is absent, and values are null where a read failed. Returns an empty
		/// dictionary if the folder does not exist.
		/// </summary>
		public Dictionary<string, byte[]> LoadAll() {
			var saveFolder = GetSavePath();
			if (!GGFileHandler.ExistsFolder(saveFolder)) {
				return new Dictionary<string, byte[]>();
			}

			// These are all save files in the directory
			var allFiles = GGFileHandler.GetAllFiles(saveFolder).Where((string p) => GGFileUtilities.HasExtension(p, EXTENSION));

			// Normal save files
			var saveFiles = allFiles.Where((string p) => !GGFileUtilities.HasSuffix(p, SUFFIX_TEMP) && 
														  !GGFileUtilities.HasSuffix(p, "_BACKUP")).ToList();
			// Temp save files
			var saveFilesTemp = allFiles.Where((string p) => GGFileUtilities.HasSuffix(p, SUFFIX_TEMP)).ToList();

			// Iterate over temp save files
			foreach (var p in saveFilesTemp) {
				// For example, ".../Tutorial_TEMP.txt" gives "Tutorial".
				string pNameWithoutSuffix = GGFileUtilities.GetFilename(p).Replace(SUFFIX_TEMP, string.Empty);
				// This main file might have never existed
				if (!saveFiles.Any((string s) => GGFileUtilities.GetFilename(s) == pNameWithoutSuffix)) {
					saveFiles.Add(p);
				}
			}

			// After transitions saveFiles will consist normal save file paths and temp save paths
			Debug.Log($"[Local Save] Loading all {saveFiles.Count} save files.");

			// Time to load everything
			var data = new Dictionary<string, byte[]>();
			foreach (var fileName in saveFiles) {
				var fileData = GGFileHandler.Read(fileName);
				string nameWithoutSuffix = GGFileUtilities.GetFilename(fileName).Replace(SUFFIX_TEMP, string.Empty);
				// Add throws on a duplicate key. The temp filter above keeps a main file and its
				// temp from both being listed.
				data.Add(nameWithoutSuffix, fileData);
			}

			return data;
		}
		
		/// <summary>
		/// True if either file exists, so a save cut off before the move still counts.
		/// </summary>
		public bool Has(string name) {
			bool primary = GGFileHandler.Exists(GetFilePath(name));
			bool temp = GGFileHandler.Exists(GetTempPath(name));
			return primary || temp;
		}

		// Delete local save files
		public void Delete(string name) {
			Debug.Log($"[Local Save] Deleting {name}");
			GGFileHandler.Delete(GetFilePath(name));
			GGFileHandler.Delete(GetTempPath(name));
		}
		/// <summary>
		/// Only files with the save extension are removed, and other files leave the folder
		/// non-empty. The folder must exist, because GetAllFiles throws otherwise.
		/// </summary>
		public void DeleteAll() {
			Debug.Log($"[Local Save] Deleting all saves.");
			var allFiles = GGFileHandler.GetAllFiles(GetSavePath()).Where((string p) => GGFileUtilities.HasExtension(p, EXTENSION));
			foreach (var fileName in allFiles) {
				GGFileHandler.Delete(fileName);
			}
		}
		public bool DeleteFolder(bool recursive) {
			// An empty directory name would make GetSavePath return persistentDataPath itself, and
			// this guard keeps that from being deleted.
			if (string.IsNullOrEmpty(saveDirectory)) {
				return false;
			}
			Debug.Log($"[Local Save] Deleting save folder: {GetSavePath()}");
			return GGFileHandler.DeleteFolder(GetSavePath(), recursive);
		}

		private string GetSavePath() {
			return Path.Combine(Application.persistentDataPath, this.saveDirectory);
		}

		private string GetFilePath(string filename) {
			return Path.Combine(GetSavePath(), GGFileUtilities.AddExtension(filename, EXTENSION));
		}

		private string GetTempPath(string filename) {
			return Path.Combine(GetSavePath(), GGFileUtilities.AddExtension(filename + SUFFIX_TEMP, EXTENSION));
		}

	}
}
