/*
 * Checks the start of a new game through the Play driver: the landed colony ship with its crew and
 * the first planet's starting cargo, the location screen with a locked planet and a profile file,
 * the Start button's name rule, and seeded terrain with the walk grid laid on it. Each test
 * rebuilds the game from the title with Play.start or Play.newGame, so the tests share global
 * engine state and rely on the assembly's serial test runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class NewGameTests
	{
		[Fact]
		public void colonyShipLandsWithThePlanetsCrewAndCargo()
		{
			Play.newGame();

			ColonyShip ship = Ship.getFirstOfType<ColonyShip>();
			Assert.NotNull(ship);
			// These are exact counts, so a character left by an earlier test would fail them;
			// Play.newGame clears the world first for that reason.
			Assert.Equal(7, Character.getCountOfType<Colonist>());
			Assert.Equal(2, Character.getCountOfType<Bot>());
			ResourceAmounts cargo = Resource.getTotalAmounts();
			// Only the planet's listed resource types are checked, each for its full amount; cargo
			// of any other type is not looked at.
			foreach (ResourceAmount amount in TypeList<Planet, PlanetList>.get()[0].getStartingResources())
			{
				Assert.Equal(amount.getAmount(), cargo.getAmount(amount.getResourceType()));
			}
			// The landed ship blocks the walk grid under it
			Vector3 free = NavigationGraph.getExterior().findNearestNode(ship.getPosition()).getPosition() - ship.getPosition();
			// Dropping the height keeps a slope under the ship from adding to the distance, so
			// only the ground-plane gap is measured against the radius.
			free.y = 0.0f;
			Assert.True(free.magnitude >= ship.getRadius());
		}

		[Fact]
		public void lockedPlanetIsRefusedUntilTheProfileCountsItsMilestones()
		{
			string data = Path.Combine(Path.GetTempPath(), "new-game-tests");
			Directory.CreateDirectory(data);
			// The folder is created first because File.Delete needs it to exist, and deleting the
			// profile leaves no counted milestones.
			File.Delete(Path.Combine(data, "profile.txt"));
			EngineHost.setPersistentDataPath(data);
			// Destroying the singleton makes Profile read again from the new data path.
			Singleton<Profile>.destroyInstance();
			try
			{
				Play.start();
				Play.press("New Game");
				Play.clickPlanet('F');
				Assert.Contains("Select a planet", Play.controls("Label"));

				// Writes one line per milestone, a zero then the milestone's type name, and
				// destroys Profile again so the next frame reloads it from this file.
				File.WriteAllLines(Path.Combine(data, "profile.txt"), TypeList<Milestone, MilestoneList>.get().Select(m => "0 " + m.GetType().Name));
				Singleton<Profile>.destroyInstance();
				Play.frames(1);
				Assert.Contains("Needs 10 milestones", Play.controls("Label"));
				Assert.DoesNotContain("Needs 5 milestones", Play.controls("Label"));
				Play.clickPlanet('F');
				Assert.Contains("Class F Planet", Play.controls("Label"));
			}
			finally
			{
				// Drops the profile read from the temporary folder, so a later test reloads
				// Profile from its own data path.
				Singleton<Profile>.destroyInstance();
			}
		}

		[Fact]
		public void startNeedsANameThatIsNotBlank()
		{
			Play.start();
			Play.press("New Game");
			Play.clickPlanet('D');
			Assert.False(startEnabledWithName(""));
			Assert.False(startEnabledWithName("   "));
			Assert.True(startEnabledWithName("Alpha Base"));
		}

		private static bool startEnabledWithName(string name)
		{
			// One frame after typing lets the GUI redraw before the Start control is read; Single
			// throws unless exactly one control shows "Start".
			EngineHost.typeText(name);
			Play.frames(1);
			return EngineHost.guiControls.Single(c => c.text == "Start").enabled;
		}

		[Fact]
		public void sameSeedGivesTheSameTerrainAndRocksBlockTheWalkGrid()
		{
			Play.start();
			float[] first = terrain(1234);
			// The arrays are compared value by value, so one float that differs between runs of
			// the same seed fails this.
			Assert.Equal(first, terrain(1234));
			Assert.NotEqual(first, terrain(4321));

			// The walk grid is on the terrain, and blocked at each rock within it
			NavigationGraph exterior = NavigationGraph.getExterior();
			Vector3 center = TerrainGenerator.getInstance().getCenter();
			exterior.createGrid(center);
			// The grid has to exist before updateNavigation applies the generated terrain to it.
			TerrainGenerator.getInstance().updateNavigation();
			Vector3 floor;
			PhysicsUtil.findFloor(center, out floor, 1 << 8);
			Assert.Equal(floor, exterior.findNearestNode(center, 1).getPosition());
			// The filter is a square, 150 each way on x and z; GetComponentsInChildren also
			// returns the Rocks root's own transform.
			Transform[] rocks = GameObject.Find("Rocks").GetComponentsInChildren<Transform>().Where(rock => Mathf.Abs(rock.position.x - center.x) < 150.0f && Mathf.Abs(rock.position.z - center.z) < 150.0f).ToArray();
			Assert.NotEmpty(rocks);
			Assert.All(rocks, rock => Assert.False(exterior.findNearestNode(rock.position, 1).isActive()));
		}

		// Generates the class D terrain from the seed, and reads its heights along a line through the centre
		private static float[] terrain(int seed)
		{
			// A fresh generator each call keeps state from the previous seed out of the result.
			Singleton<TerrainGenerator>.destroyInstance();
			Play.frames(1);
			PlanetManager.getInstance().setCurrentPlanetIndex(0);
			TerrainGenerator generator = TerrainGenerator.getInstance();
			generator.setSeed(seed);
			generator.startGeneration();
			while (!generator.generate())
			{
			}
			// Range(-10, 21) gives i from -10 to 10, 21 samples at offsets (15i, 0, 7i): i = -10
			// is (-150, 0, -70) and i = 10 is (150, 0, 70).
			return Enumerable.Range(-10, 21).Select(i =>
			{
				Vector3 floor;
				PhysicsUtil.findFloor(generator.getCenter() + new Vector3(i * 15.0f, 0.0f, i * 7.0f), out floor, 1 << 8);
				return floor.y;
			}).ToArray();
		}
	}
}
