/*
 * String helpers that build and test save file names.
 */
using System.IO;
using UnityEngine;

namespace BrataRen.MergeDragons {
	public static class GGFileUtilities
	{
		public static string GetFilename(string fullpath) {
			return Path.GetFileNameWithoutExtension(fullpath);
		}

		public static string AddExtension(string path, string extension) {
			return path + "." + extension;
		}

		public static bool HasExtension(string fullPath, string extension) {
			// Only the found extension is lowered, so extension must be passed lowercase and
			// without a dot: "a.TXT" matches "txt" but not "TXT".
			return Path.GetExtension(fullPath).ToLower().Equals("." + extension);
		}

		public static bool HasSuffix(string fullPath, string suffix) {
			// The test is case-sensitive and ignores the extension: "x_TEMP.txt" matches "_TEMP".
			return Path.GetFileNameWithoutExtension(fullPath).EndsWith(suffix, System.StringComparison.Ordinal);
		}
	}
}
