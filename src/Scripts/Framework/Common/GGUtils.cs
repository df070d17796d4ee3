/*
 * Collects small helpers: an FPS counter object with a reader for its text, a gem-locked chest
 * check by category, app version comparison, opening the store page, and random player name
 * generation. GetFramesPerSecond depends on CreateFPSCounter having run first.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace BrataRen.MergeDragons
{
    public static class GGUtils
    {
        #region DEBUG
        private static bool fpsCounterCreated = false;
        private static GameObject fpsCounterGO = null;

        public static void CreateFPSCounter()
        {
            //  CREATE FPS COUNTER
            fpsCounterGO = new GameObject("_gram_fps_counter");
            fpsCounterGO.AddComponent<FPSCounterMB>();
            fpsCounterCreated = true;
        }

        public static string GetFramesPerSecond()
        {
            string val = string.Empty;

            // Returns an empty string until the counter exists, or once its GameObject has been
            // destroyed.
            if (fpsCounterCreated && fpsCounterGO != null)
            {
                val = fpsCounterGO.GetComponent<FPSCounterMB>().FramePerSecond;
            }

            return val;
        }
        #endregion

        public static bool IsGemLockedChest(DrawnObject drawnObject)
        {
            return drawnObject.HasCategory(CategoryID.EggChests) || drawnObject.HasCategory(CategoryID.NestVaults);
        }

        /// <summary>
        /// Returns a negative, zero or positive value as CompareTo does. "Editor" counts as 1.11.0
        /// and null as 1.10.0; other strings go straight to System.Version, which compares each
        /// part as a number, so "1.9.2" sorts before "1.10.0".
        /// </summary>
        public static int CompareAppVersions(string versionNumberA, string versionNumberB)
        {
            Version lhs;
            if (versionNumberA == "Editor")
            {
                lhs = new Version("1.11.0");
            }
            else
            {
                lhs = versionNumberA != null ? new Version(versionNumberA) : new Version("1.10.0");
            }

            Version rhs;
            if (versionNumberB == "Editor")
            {
                rhs = new Version("1.11.0");
            }
            else
            {
                rhs = versionNumberB != null ? new Version(versionNumberB) : new Version("1.10.0");
            }

            return lhs.CompareTo(rhs);
        }

        public static void OpenMergeDragonsStorePage()
        {
            Debug.Log("Opening app store page.");
            Application.OpenURL("market://details?id=com.brataren.mergedragons");
        }

        public static string GenerateRandomPlayerName()
        {
            const string k_dragonNameBaseLocKey = "DragonName/Name_";
            const int k_maxDragonNameIndex = 277;

            // The name is a random localized dragon name with quotes removed, followed by the
            // first 8 hex characters of a new GUID, and is cut to 20 characters; a 15-character
            // name keeps only 5 GUID characters.
            string nameBaseLocKey = k_dragonNameBaseLocKey + Globals.RandomInt(0, k_maxDragonNameIndex);
            string baseName = ScriptLocalization.Get(nameBaseLocKey).Replace("\"", string.Empty);
            baseName += System.Guid.NewGuid().ToString().Substring(0, 8);
            if (baseName.Length > 20)
            {
                return baseName.Substring(0, 20);
            }

            return baseName;
        }
    }
}
