/*
 * Keeps the save folder used now and the one used before in the DB, as names relative to
 * Application.persistentDataPath. Change rotates the current value into previous, and
 * DeletePrevious clears the stored previous value. FixPersistedSaveDirectoryFullPaths rewrites any
 * stored rooted path to its last folder name. Every write goes through the DB, followed by
 * PersistData.
 */
using System;
using System.IO;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGSaveDirectory
    {
        private const string SAVE_CURRENT_FOLDER_KEY = "gg_save_folder_path";
        private const string SAVE_PREVIOUS_FOLDER_KEY = "gg_save_previous_folder_path";

        public static string root
        {
            get { return Application.persistentDataPath; }
        }

        /// <summary>
        /// An unset value returns an empty string, unlike previous, which returns null.
        /// </summary>
        public static string current 
        { 
            get
            {
                var db = GGServices.GetDB();

                string _currentFolder = db.GetString(SAVE_CURRENT_FOLDER_KEY, null);
                if(_currentFolder == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _currentFolder;
                }
            }
        }

        public static string previous
        {
            get
            {
                var db = GGServices.GetDB();
                return db.GetString(SAVE_PREVIOUS_FOLDER_KEY, null);
            }
        }

        /// <summary>
        /// Rooted input is reduced to its folder name before storing. Both keys are written first
        /// and then persisted together.
        /// </summary>
        public static void Change(string newFolderFullPath)
        {
            // Allow for transition from previous behavior (where we were persisting the full path)
            // to the new behavior where we only persist the name of the directory.
            if (IsFullPath(newFolderFullPath))
            {
                newFolderFullPath = ExtractSaveDirectoryNameFromFullPath(newFolderFullPath);
            }

            // move current to previous
            GGServices.GetDB().SetString(SAVE_PREVIOUS_FOLDER_KEY, GetFullPath(current), false);

            // set new value
            GGServices.GetDB().SetString(SAVE_CURRENT_FOLDER_KEY, newFolderFullPath, false); // select new folder as save folder

            // persist data
            GGServices.GetDB().PersistData();
        }

        /// <summary>
        /// Clears only the stored entry; no folder on disk is removed here.
        /// </summary>
        public static void DeletePrevious()
        {
            var db = GGServices.GetDB();
            db.SetString(SAVE_PREVIOUS_FOLDER_KEY, null, false);
            db.PersistData();
        }

        public static string GetNewName()
        {
            // Names are "save_" followed by the current UTC file-time tick count, so names created
            // later sort after earlier ones.
            return string.Format("save_{0}", DateTime.UtcNow.ToFileTime());
        }

        /// <summary>
        /// Each key is rewritten only when it holds a non-empty rooted path. Names that are already
        /// plain stay as they are, so running this repeatedly changes nothing more.
        /// </summary>
        public static void FixPersistedSaveDirectoryFullPaths()
        {
            var db = GGServices.GetDB();
            var currentPath = db.GetString(SAVE_CURRENT_FOLDER_KEY, null);
            if (!string.IsNullOrEmpty(currentPath) && IsFullPath(currentPath))
            {
                var fixedCurrentPath = ExtractSaveDirectoryNameFromFullPath(currentPath);
                db.SetString(SAVE_CURRENT_FOLDER_KEY, fixedCurrentPath, false);
                db.PersistData();
            }

            var previousPath = db.GetString(SAVE_PREVIOUS_FOLDER_KEY, null);
            if (!string.IsNullOrEmpty(previousPath) && IsFullPath(previousPath))
            {
                var fixedPreviousPath = ExtractSaveDirectoryNameFromFullPath(previousPath);
                db.SetString(SAVE_PREVIOUS_FOLDER_KEY, fixedPreviousPath, false);
                db.PersistData();
            }
        }

        /// <summary>
        /// Extract just the directory name from the full path.
        /// </summary>
        private static string ExtractSaveDirectoryNameFromFullPath(string fullPath)
        {
            // The trailing separator is trimmed so GetFileName returns the last folder. For
            // example, "/a/b/save_5/" gives "save_5" rather than an empty string.
            var absolutePath = Path.GetFullPath(fullPath).TrimEnd(Path.DirectorySeparatorChar);
            return Path.GetFileName(absolutePath);
        }


        private static bool IsFullPath(string path)
        {
            return Path.IsPathRooted(path);
        }

        private static string CombinePaths(string path1, string path2)
        {
            return Path.Combine(path1, path2);
        }

        private static string GetFullPath(string folder)
        {
            // Path.Combine with a rooted folder returns that folder unchanged, so stored full
            // paths still resolve.
            return CombinePaths(root, folder);
        }
    }
}
