// The tutorial from the title: its stages' messages, the task line, placement on the stage's spots,
// and the stages advancing as the player does each task.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class TutorialTests
	{
		// From the title into the tutorial, until its first message shows
		private static void startTutorial()
		{
			Play.clearWorld();
			Play.start();
			// The tutorial draws its seed: a fixed one keeps the test on the same ground
			Random.seed = 0;
			Play.press("Tutorial");
			Play.land();
			for (int i = 0; i < 2000 && !Play.controls("Button").Contains("OK"); ++i)
			{
				Play.frames(1);
			}
		}

		private static string labels()
		{
			return string.Join("\n", Play.controls("Label"));
		}

		// Chooses the module in the build menu, clicks the screen's centre (where the camera shows its
		// spot), and goes back to the main menu
		private static void place(string moduleName)
		{
			choose(moduleName);
			Play.click(640.0f, 360.0f);
			Play.press("Back");
		}

		private static void choose(string moduleName)
		{
			Play.press("Build");
			Play.press(moduleName);
			Play.frames(20);
		}

		// Builds the placed module at once, as the workers would, and lets the tutorial see it
		private static void build<T>() where T : ModuleType
		{
			Module module = Module.findOfType(TypeList<ModuleType, ModuleTypeList>.find<T>());
			module.startBuilding();
			while (!module.updateBuild(10.0f))
			{
			}
			Play.frames(2);
		}

		// Presses the button until the speed is reached, and waits for the speed's toast to go
		private static void speed(string button, float timeScale)
		{
			while (TimeManager.getInstance().getTimeScale() != timeScale)
			{
				Play.press(button);
			}
			Play.frames(200);
		}

		[Fact]
		public void stagesAdvanceAsThePlayerDoesEachTaskInOrder()
		{
			startTutorial();
			Assert.Contains("Your first module", Play.controls("Label"));
			Assert.Contains("Welcome to your colony", labels());
			Play.press("OK");
			Assert.Contains("A base starts with an", labels());
			Play.press("OK");
			Assert.Contains("1. Place the <color=#f0c040>Airlock</color>", labels());
			Assert.Contains("2. Increase the game speed - <color=#4D7880>Pending</color>", labels());

			// The speed counts only once the airlock before it is placed
			speed("Faster", 2.0f);
			Assert.Contains("2. Increase the game speed - <color=#4D7880>Pending</color>", labels());
			place("Airlock");
			Assert.Contains("Waiting for the construction to finish", labels());

			build<ModuleTypeAirlock>();
			Assert.Contains("The <color=#f0c040>Airlock</color> is built", labels());
			Play.press("OK");
			Assert.Contains("Air to breathe", Play.controls("Label"));
			Play.press("OK");

			// Waiting at normal speed, the line asks for more speed until the speed goes up
			speed("Slower", 1.0f);
			place("Oxygen Generator");
			Assert.Contains("Increase the game speed", Play.controls("Label"));
			speed("Faster", 2.0f);
			Assert.Contains("Waiting for the construction to finish", Play.controls("Label"));

			build<ModuleTypeOxygenGenerator>();
			Assert.Contains("This is the end of the tutorial", labels());
			Play.press("OK");
			Assert.DoesNotContain("OK", Play.controls("Button"));
			Assert.DoesNotContain("Waiting", labels());
		}

		[Fact]
		public void onlyTheStagesModulesSnapToTheirSpots()
		{
			startTutorial();
			Play.press("OK");
			Play.press("OK");

			// The airlock is refused on the next stage's spot, the oxygen generator is not
			ColonyShip ship = Ship.getFirstOfType<ColonyShip>();
			Vector3 oxygenSpot = ship.getPosition() - ship.getTransform().right * 45.0f;
			oxygenSpot.y = 0.0f;
			choose("Airlock");
			Play.clickAt(oxygenSpot);
			Assert.Equal(0, Construction.getCount());
			Assert.Contains("This can't be placed here", Play.controls("Label"));
			Play.press("Oxygen Generator");
			Play.frames(20);
			Play.clickAt(oxygenSpot);
			Assert.Equal(1, Construction.getCount());
			Play.press("Back");

			place("Airlock");
			Assert.Equal(2, Construction.getCount());
			Assert.Contains("Waiting", labels());
		}
	}
}
