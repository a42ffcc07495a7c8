// Drives the game as the player does: starts GameManager on the engine stand-in, runs frames and
// clicks the controls drawn.
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Planetbase.Tests
{
	public static class Play
	{
		public static void start()
		{
			foreach (GameObject o in EngineHost.activeObjects)
			{
				Object.Destroy(o);
			}
			EngineHost.flushDestroyed();
			new GameObject("GameManager").AddComponent<GameManager>();
			frames(2);
		}

		public static void frames(int count)
		{
			for (int i = 0; i < count; ++i)
			{
				EngineHost.runFrame();
			}
		}

		public static string[] controls(string kind)
		{
			return EngineHost.guiControls.Where(c => c.kind == kind).Select(c => c.text ?? c.tooltip ?? c.image).ToArray();
		}

		public static void press(string name)
		{
			EngineHost.GuiControl control = EngineHost.guiControls.Last(c => c.text == name || c.tooltip == name || c.image == name);
			EngineHost.setMousePosition(control.rect.center.x, Screen.height - control.rect.center.y);
			EngineHost.pressMouse(0);
			frames(1);
			EngineHost.releaseMouse(0);
			frames(2);
		}
	}
}
