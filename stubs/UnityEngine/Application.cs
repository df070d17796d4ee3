// Stand-in for Unity: UnityEngine.Application, the player headless on this machine.
using System;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public static class Application
	{
		internal static string s_PersistentDataPath = "";
		internal static string s_LoadedLevelName = "";

		public static string persistentDataPath
		{
			get { return s_PersistentDataPath; }
		}

		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static bool isEditor
		{
			get { return false; }
		}

		public static string version
		{
			get { return "1.0.0"; }
		}

		public static string identifier
		{
			get { return "com.gramgames.mergedragons"; }
		}

		public static int targetFrameRate { get; set; } = -1;

		public static string loadedLevelName
		{
			get { return s_LoadedLevelName; }
		}

		public static void LoadLevel(string name)
		{
			PlayerLoop.RequestScene(name);
		}

		/// <summary>There is no browser on the headless player: the address is written to the log.</summary>
		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}

		public static void Quit()
		{
			PlayerLoop.Quit();
		}
	}
}
