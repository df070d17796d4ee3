using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps how far each step of loading the game data (LoadScriptID) has come, from 0 to 1, and shows the progress of
/// all the steps together on the loader's progress bar.
/// </summary>
public static class LoadScript
{
	static Dictionary<LoadScriptID, float> s_progressOfScripts = new Dictionary<LoadScriptID, float>();
	static readonly int s_numScripts = Enum.GetValues(typeof(LoadScriptID)).Length;

	public static float LoadProgress
	{
		get
		{
			float sum = 0f;
			foreach (float progress in s_progressOfScripts.Values)
			{
				sum += progress;
			}
			return sum / s_numScripts;
		}
	}

	public static void IncLoadProgress(LoadScriptID script, float progressOfScript)
	{
		s_progressOfScripts[script] = Mathf.Clamp01(progressOfScript);

		if (GameLoader.Instance != null)
		{
			GameLoader.Instance.SetLoadProgressTo(LoadProgress);
		}
	}

	public static void CleanUpAfterLoad()
	{
		s_progressOfScripts.Clear();
	}
}
