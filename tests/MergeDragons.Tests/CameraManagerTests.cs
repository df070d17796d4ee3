using System.IO;
using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	/// <summary>The game camera, moved on by Game's LateUpdate once the game data is loaded.</summary>
	public class CameraManagerTests : PlayerLoopFixture
	{
		readonly CameraManager m_camera;

		public CameraManagerTests()
		{
			m_camera = new GameObject("Main Camera").AddComponent<CameraManager>();
			Game game = new GameObject("Game").AddComponent<Game>();
			game.m_gameDataStartedLoading = true;
			game.m_gameDataLoaded = true;
			Game.GameState = GameStateID.WorldMap;
		}

		public override void Dispose()
		{
			Game.GameState = GameStateID.NULL;
			base.Dispose();
		}

		[Fact]
		public void ASwoopGlidesUntilThePointShowsInTheMiddleOfWhatTheMenuLeaves()
		{
			// the world map's level panel covers 192 pixels on the right: the level shows 96 pixels left of centre
			m_camera.SwoopTo(4f, 2f, 0, 192, 0, 0);
			PlayerLoop.Step(5);
			Assert.InRange(m_camera.transform.position.x, 1f, 4f);

			PlayerLoop.Step(60);
			Assert.True(m_camera.transform.position == new Vector3(4.5f, 2f, 0f));
			Vector3 level = CameraManager.Camera.WorldToScreenPoint(new Vector3(4f, 2f, 0f));
			Assert.Equal((Screen.width - 192) / 2f, level.x, 3);
		}

		[Fact]
		public void AWorldMapSavedMidSwoopLoadsWhereItWasAndStaysThere()
		{
			m_camera.Zoom = 7f;
			m_camera.SwoopTo(-6f, 3f);
			PlayerLoop.Step(5);
			Vector3 saved = m_camera.transform.position;
			MemoryStream file = new MemoryStream();
			using (GGBinaryWriter w = new GGBinaryWriter(new BinaryWriter(file)))
				new SaveData_Map_World { m_cameraData = m_camera.GetSaveDataObject(), m_mostRecentLevelID = "Level_1" }.Write(w);

			PlayerLoop.Step(60);
			m_camera.Zoom = 5f;
			m_camera.SwoopTo(10f, 10f);
			m_camera.InitFromSaveData(new SaveData_Map_World(new GGBinaryReader(file.ToArray())).m_cameraData);
			PlayerLoop.Step(30);

			Assert.Equal(saved, m_camera.transform.position);
			Assert.Equal(7f, CameraManager.Camera.orthographicSize);
			Assert.Equal(1.4f, m_camera.ZoomCounteractionScale, 5);
		}
	}
}
