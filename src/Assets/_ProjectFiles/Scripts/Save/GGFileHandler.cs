/*
 * Thin file-system helpers for the save code. The write, read, delete, move and copy calls catch
 * any exception, log it with Debug.LogException and report failure as false or a null array, so
 * callers check the result instead of catching. The existence, folder-creation and listing calls
 * are not wrapped and let exceptions through.
 */
using System.IO;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGFileHandler
    {
        public static bool Write(string path, byte[] data) {
	        try {
				File.WriteAllBytes(path, data);
				return true;
			}
			catch (System.Exception exc) {
		        Debug.LogException(exc);
		        return false;
			}
        }

		public static byte[] Read(string path) {
			try {
				return File.ReadAllBytes(path);
			}
			catch (System.Exception exc) {
				Debug.LogException(exc);
				return null;
			}
		}

		public static bool Delete(string path) {
			try {
				File.Delete(path);
				return true;
			}
			catch (System.Exception exc) {
				Debug.LogException(exc);
				return false;
			}
		}

		/// <summary>
		/// With recursive false, Directory.Delete fails on a folder that still holds files; that is
		/// logged and returns false.
		/// </summary>
		public static bool DeleteFolder(string folder, bool recursive) {
			try {
				Directory.Delete(folder, recursive);
				return true;
			}
			catch (System.Exception exc) {
				Debug.LogException(exc);
				return false;
			}
		}

		public static bool Move(string fromPath, string toPath) {
			try {
				// File.Move fails when toPath already exists, so the target must be removed first.
				File.Move(fromPath, toPath);
				return true;
			}
			catch (System.Exception exc) {
				Debug.LogException(exc);
				return false;
			}
		}

		public static bool Copy(string fromPath, string toPath) {
			try {
				File.Copy(fromPath, toPath, overwrite: true);
				return true;
			}
			catch (System.Exception exc) {
				Debug.LogException(exc);
				return false;
			}
		}

		public static bool Exists(string path) {
			return File.Exists(path);
		}

		public static bool ExistsFolder(string folder) {
			return Directory.Exists(folder);
		}

		public static void CreateFolder(string folder) {
			Directory.CreateDirectory(folder);
		}

		public static string[] GetAllFiles(string folder) {
			return Directory.GetFiles(folder);
		}
	}
}
