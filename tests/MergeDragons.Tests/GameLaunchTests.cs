using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The launch as the start plays it: the first scene's loader and game, Game's own load of every data step.</summary>
	public class GameLaunchTests : GameDataFixture
	{
		[Fact]
		public void TheFirstSceneLoadsEveryDataStepWithItsBarThenGoesToTheWorldMap()
		{
			List<Dictionary<string, string>> globals = new List<Dictionary<string, string>>();
			for (int i = 0; i < CurrenciesTests.s_globals.Length; i += 2)
				globals.Add(Row("Variable", CurrenciesTests.s_globals[i], "Value", CurrenciesTests.s_globals[i + 1]));
			WriteSheet("_Data_Globals", new[] { "Variable", "Value" }, globals.ToArray());

			Scenes.BuildFirstScene();
			GameLoader loader = UnityEngine.Object.FindObjectOfType<GameLoader>();
			Game game = Game.Instance;

			PlayerLoop.Step(2);
			Assert.True(loader.m_splash_16x9.activeSelf || loader.m_splash_4x3.activeSelf);
			Assert.InRange(loader.m_loadProgressBar.value, 0.01f, 0.99f);

			// the A/B test config is asked of this machine over HTTP first: the frames go on until it has answered
			for (Stopwatch wait = Stopwatch.StartNew(); wait.Elapsed.TotalSeconds < 10 && Application.loadedLevelName != SceneID.Scene_WorldMap.ToString(); Thread.Sleep(1))
				PlayerLoop.Step();

			Assert.True(game.m_gameDataLoaded);
			Assert.Equal(SceneID.Scene_WorldMap.ToString(), Application.loadedLevelName);
			Assert.Equal(100, Currencies.CurrencyCaps[CurrencyID.Emblems]);
			Assert.True(game != null && Game.Instance == game);		// lives on through the scene change
			Assert.True(loader == null);							// the loader stays with the first scene
		}
	}
}
