using UnityEngine;
using Xunit;

namespace MergeDragons.Tests
{
	public class AccelerometerTests : PlayerLoopFixture
	{
		[Fact]
		public void TheCameraCountsAsStillHalfASecondAfterItStopsMoving()
		{
			GameObject mainCamera = new GameObject("Main Camera");
			mainCamera.tag = "MainCamera";
			mainCamera.AddComponent<Camera>();
			new GameObject("Parallax Layer").AddComponent<AccelerometerParallaxLayer>();
			Assert.False(Singleton<Accelerometer>.Exists);

			PlayerLoop.Step();	// the layer asks for the accelerometer, which is made then
			Accelerometer accelerometer = Singleton<Accelerometer>.Instance;

			for (int frame = 0; frame < 10; frame++)
			{
				mainCamera.transform.position += new Vector3(0.1f, 0f, 0f);
				PlayerLoop.Step();
				Assert.False(accelerometer.CameraConsideredStill);
			}

			PlayerLoop.Step(12);	// 0.4 s still
			Assert.False(accelerometer.CameraConsideredStill);
			PlayerLoop.Step(4);		// 0.53 s still
			Assert.True(accelerometer.CameraConsideredStill);

			mainCamera.transform.position += new Vector3(0f, 0.1f, 0f);
			PlayerLoop.Step();
			Assert.False(accelerometer.CameraConsideredStill);
		}
	}
}
