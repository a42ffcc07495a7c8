// The player's camera in a game: the keys move it, the wheel zooms it, and while a module is placed
// the wheel resizes the module instead.
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class CameraTests
	{
		[Fact]
		public void keysMoveTheCameraAndTheWheelZoomsItExceptWhileAModuleIsPlaced()
		{
			Play.newGame();
			Transform camera = CameraManager.getInstance().getTransform();
			Vector3 ahead = new Vector3(camera.forward.x, 0.0f, camera.forward.z).normalized;

			// Half a second of W: 25 m ahead at the same height
			Vector3 start = camera.position;
			EngineHost.pressKey(KeyCode.W);
			Play.frames(25);
			EngineHost.releaseKey(KeyCode.W);
			Play.frames(1);
			Assert.InRange(Vector3.Dot(camera.position - start, ahead), 24.5f, 25.5f);
			Assert.Equal(start.y, camera.position.y, 2);

			// A notch of the wheel: 10 m nearer, along the view
			Vector3 forward = camera.forward;
			start = camera.position;
			EngineHost.turnWheel(1.0f);
			Play.frames(1);
			Assert.InRange(Vector3.Dot(camera.position - start, forward), 9.9f, 10.1f);

			// Placing a solar panel: the wheel makes it smaller and the camera stays
			Play.press("Build");
			Play.press("Solar Panel");
			EngineHost.setMousePosition(640.0f, 360.0f);
			Play.frames(20);
			start = camera.position;
			EngineHost.turnWheel(-1.0f);
			Play.frames(2);
			Assert.Equal(start, camera.position);
			Assert.Equal(0, Module.findClosest(camera.position + camera.forward * 50.0f).getSizeIndex());

			// Placement cancelled: the wheel zooms again
			Play.key(KeyCode.Escape);
			EngineHost.turnWheel(-1.0f);
			Play.frames(1);
			Assert.InRange(Vector3.Dot(start - camera.position, forward), 9.9f, 10.1f);
		}
	}
}
