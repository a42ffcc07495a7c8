// Building modules in a new game: the build menu, placement, links, the workers who build, and the
// power and water grids of what they built.
using System;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	// One new game for the class: each test builds on its own flattened ground and clears it after
	public class BuildingGame
	{
		public BuildingGame()
		{
			Play.newGame();
		}
	}

	/// <summary>
	/// xUnit makes one BuildingGame for the whole class but a new BuildingTests for each test, so
	/// the constructor and Dispose wrap every test while the game they act on carries over from
	/// test to test.
	/// </summary>
	public class BuildingTests : IClassFixture<BuildingGame>, IDisposable
	{
		private static readonly Vector3 Centre = new Vector3(1000.0f, 0.0f, 1000.0f);

		// Flat ground on the other side of the centre from the colony ship
		private readonly Vector3 mSite;
		private readonly Vector3 mRight;

		public BuildingTests(BuildingGame game)
		{
			// This is the direction from the colony ship to Centre, flattened to the ground plane
			// so the site keeps y = 0. With the ship at (900, 5, 1000) it is (100, 0, 0), and
			// mSite becomes (1040, 0, 1000). A ship straight above or below Centre gives a zero
			// vector, whose normalized form is zero, so mSite would be Centre itself and mRight
			// would be zero.
			Vector3 away = Centre - Ship.getFirstOfType<ColonyShip>().getPosition();
			away.y = 0.0f;
			mSite = Centre + away.normalized * 40.0f;
			// Up crossed with the unit away direction is a horizontal unit vector at right angles
			// to it: for away (1, 0, 0) it is (0, 0, -1). The tests line modules up along it in
			// steps of 20.
			mRight = Vector3.Cross(Vector3.up, away.normalized);
			TerrainGenerator.getInstance().flatten(mSite, 60.0f, 0.0f);
		}

		/// <summary>
		/// Runs after each test. The game outlives the test, so the modules, links and grids it
		/// built must be removed here, or a later test would see them, such as the build-menu test,
		/// which expects Construction.getCount() to be 1.
		/// </summary>
		public void Dispose()
		{
			Selection.clear();
			Construction.destroyAll();
			Grid.clear();
			EngineHost.flushDestroyed();
		}

		private static T find<T>() where T : ModuleType
		{
			return TypeList<ModuleType, ModuleTypeList>.find<T>();
		}

		/// <summary>
		/// The screen point's depth is dropped, so the world point has to be in front of the
		/// camera; the build-menu test scrolls the camera to its site before clicking.
		/// </summary>
		private static void clickAt(Vector3 world)
		{
			Vector3 screen = Camera.main.WorldToScreenPoint(world);
			Play.click(screen.x, screen.y);
		}

		// Placed and built as InteractionBuild builds it, with nothing delivered
		private static T build<T>(T buildable) where T : Buildable
		{
			buildable.onUserPlaced();
			buildable.startBuilding();
			// Each call advances the build by 10 seconds; the loop has no cap and ends only when
			// updateBuild reports completion.
			while (!buildable.updateBuild(10.0f))
			{
			}
			return buildable;
		}

		/// <summary>
		/// size is an index into Module.ValidSizes, not a length, as the placement test pairs index
		/// 1 with ValidSizes[1].
		/// </summary>
		private static Module place<T>(Vector3 position, int size) where T : ModuleType
		{
			return build(Module.create(position, size, find<T>()));
		}

		private static void link(Module m1, Module m2)
		{
			// The new link is taken to be m1's last, so this relies on linkModules appending it;
			// the link is then built like any other buildable.
			Module.linkModules(m1, m2, true);
			build(m1.getLink(m1.getLinkCount() - 1));
		}

		// Built and linked at the site and 20 to its right, and run for a moment
		private Module[] linkedPair<A, B>() where A : ModuleType where B : ModuleType
		{
			Module first = place<A>(mSite, 0);
			Module second = place<B>(mSite + mRight * 20.0f, 0);
			link(first, second);
			// A few frames of construction and grid updates, about five at 0.02 s each, run before
			// the pair is returned.
			update(0.1f);
			return new Module[] { first, second };
		}

		private static void update(float seconds)
		{
			// Runs 0.02 s frames until their total reaches seconds, so 1 s is about 50 frames, and
			// frame & 63 passes on a counter that cycles from 0 to 63. Only constructions and
			// grids advance here, not characters; the walking tests use Play.frames instead.
			for (int frame = 0; frame * 0.02f < seconds; ++frame)
			{
				Construction.updateAll(0.02f, frame & 63);
				Grid.updateAll(0.02f);
			}
		}

		[Fact]
		public void buildMenuPlacesAndLinksTwoModulesThatTheWorkersBuild()
		{
			// Beside the cargo, with the camera brought over
			Vector3 cargo = Resource.findNearest(Ship.getFirstOfType<ColonyShip>().getPosition(), null).getPosition();
			cargo.y = 0.0f;
			Vector3 site = cargo + (Centre - cargo).normalized * 25.0f;
			TerrainGenerator.getInstance().flatten(site, 40.0f, 0.0f);
			CameraManager.getInstance().scrollToPosition(site);

			Play.press("Build");
			Play.press("Airlock");
			Play.frames(20);
			clickAt(site);
			Module airlock = Module.findClosest(site);
			Assert.Equal(BuildableState.Placed, airlock.getState());

			// On top of the airlock: refused, with the toast
			Play.press("Oxygen Generator");
			Play.frames(20);
			clickAt(site + mRight * 5.0f);
			// The refused click adds no construction, so only the airlock is counted.
			Assert.Equal(1, Construction.getCount());
			Assert.Contains("This can't be placed here", Play.controls("Label"));

			Play.press("Oxygen Generator");
			Play.frames(20);
			clickAt(site + mRight * 20.0f);
			Module generator = Module.findClosest(site + mRight * 20.0f);
			Assert.NotSame(airlock, generator);

			Play.press("Back");
			Play.frames(20);
			// Once the build menu is left, the click selects the generator and Link joins it to
			// the airlock, giving it exactly one link.
			clickAt(generator.getPosition());
			Play.press("Link");
			Assert.Equal(1, generator.getLinkCount());

			Play.press("Faster");
			Play.press("Faster");
			// Two presses of Faster speed the game up, and the loop waits at most 10000 frames for
			// the link between the two modules to be built.
			for (int i = 0; i < 10000 && !generator.getLink(0).isBuilt(); ++i)
			{
				Play.frames(1);
			}
			Play.frames(2);
			Assert.True(airlock.isBuilt() && generator.isBuilt());
			Assert.Same(airlock.getGrid(), generator.getGrid());
			// The two modules share one grid once built, but nothing on that grid makes power.
			Assert.False(generator.isPowered());
		}

		[Fact]
		public void placementWantsFlatGroundNearTheCentreRoomAroundAndALinkInReach()
		{
			float size = Module.ValidSizes[0];
			Module first = Module.create(mSite, 0, find<ModuleTypeAirlock>());
			Assert.True(first.canPlaceModule(mSite, Vector3.up, size));
			// Raised half a unit off the flattened ground, the same spot is refused.
			Assert.False(first.canPlaceModule(mSite + Vector3.up * 0.5f, Vector3.up, size));
			// Flat ground 380 from Centre, beyond the site in the same direction, is refused too.
			Vector3 far = Centre + (mSite - Centre).normalized * 380.0f;
			TerrainGenerator.getInstance().flatten(far, 20.0f, 0.0f);
			Assert.False(first.canPlaceModule(far, Vector3.up, size));
			// From here the first airlock counts as placed, so the second is checked against it:
			// 20 to the right is accepted, while 12 and 30 are refused.
			first.onUserPlaced();

			Module second = Module.create(mSite + mRight * 20.0f, 0, find<ModuleTypeAirlock>());
			Assert.True(second.canPlaceModule(mSite + mRight * 20.0f, Vector3.up, size));
			Assert.False(second.canPlaceModule(mSite + mRight * 12.0f, Vector3.up, size));
			Assert.False(second.canPlaceModule(mSite + mRight * 30.0f, Vector3.up, size));
			// A rock face where the edge of the foundation would be
			TerrainGenerator.getInstance().flatten(mSite + mRight * 20.0f + new Vector3(size * 0.75f, 0.0f, 0.0f), 3.0f, 0.05f);
			Assert.False(second.canPlaceModule(mSite + mRight * 20.0f, Vector3.up, size));
			second.destroy();

			Module mine = Module.create(mSite - mRight * 20.0f, 1, find<ModuleTypeMine>());
			// The mine is refused on flat ground facing up, and accepted 2 above that spot facing
			// -mRight.
			Assert.False(mine.canPlaceModule(mSite - mRight * 20.0f, Vector3.up, Module.ValidSizes[1]));
			Assert.True(mine.canPlaceModule(mSite - mRight * 20.0f + Vector3.up * 2.0f, -mRight, Module.ValidSizes[1]));
		}

		[Fact]
		public void storageCoversAPowerDeficitUntilItRunsDry()
		{
			Module[] pair = linkedPair<ModuleTypeAirlock, ModuleTypePowerCollector>();
			Module airlock = pair[0], collector = pair[1];
			Grid grid = airlock.getGrid();
			Assert.Same(grid, collector.getGrid());
			// The airlock draws more than 2000 with no generation, so without stored power the
			// grid has no collector and the airlock is unpowered.
			Assert.True(grid.getConsumption(GridResource.Power) > 2000);
			Assert.Equal(0, grid.getGeneration(GridResource.Power));
			Assert.Null(grid.getCollector(GridResource.Power));
			Assert.False(airlock.isPowered());

			// Charging the store and recalculating the balance makes the collector the grid's
			// power source.
			collector.getPowerStorageIndicator().setValue(1000.0f);
			grid.calculateBalance();
			Assert.Same(collector, grid.getCollector(GridResource.Power));
			Assert.True(airlock.isPowered());

			// After a second of updates the store is at 0 and the airlock has lost power again.
			update(1.0f);
			Assert.Equal(0, collector.getStoredPower());
			Assert.False(airlock.isPowered());
		}

		[Fact]
		public void waterSurplusFillsTheTankAndWatersTheMembers()
		{
			Module[] pair = linkedPair<ModuleTypeWaterExtractor, ModuleTypeWaterTank>();
			Module extractor = pair[0], tank = pair[1];
			// A second of updates passes before the tank's store and the extractor's water are
			// checked.
			update(1.0f);
			Grid grid = tank.getGrid();
			Assert.True(grid.getBalance(GridResource.Water) > 0);
			Assert.Same(tank, grid.getCollector(GridResource.Water));
			Assert.True(tank.getStoredWater() > 0);
			Assert.True(extractor.hasWater());
		}

		[Fact]
		public void theWaterSupplyFollowsTheExtractorsOutput()
		{
			// The extractor gives 7500 when built, falling to 5000 after 471 s; the generator takes 6250
			Module extractor = place<ModuleTypeWaterExtractor>(mSite, 0);
			Module generator = place<ModuleTypeOxygenGenerator>(mSite + mRight * 20.0f, 1);
			link(extractor, generator);
			update(0.1f);
			Assert.True(generator.hasWater());

			// After 400 s the extractor's output is below the generator's 6250 and the generator
			// has no water; after 600 s in all it has water again.
			update(400.0f);
			Assert.True(extractor.getWaterGeneration() < 6250);
			Assert.False(generator.hasWater());
			update(200.0f);
			Assert.True(generator.hasWater());
		}

		// An airlock linked to a charged power store
		private Module poweredAirlock()
		{
			Module[] pair = linkedPair<ModuleTypeAirlock, ModuleTypePowerCollector>();
			// The charge is a hundred times the 1000 that the storage test sees drained within a
			// second.
			pair[1].getPowerStorageIndicator().setValue(100000.0f);
			pair[0].getGrid().calculateBalance();
			Assert.True(pair[0].isOperational());
			return pair[0];
		}

		/// <summary>
		/// Steps at most 2000 frames while the character stays where it was, so a character that
		/// never moves on stops the loop at the cap and the caller's location assert fails instead
		/// of the test hanging.
		/// </summary>
		private static void framesWhile(Character character, Location location)
		{
			for (int i = 0; i < 2000 && character.getLocation() == location; ++i)
			{
				Play.frames(1);
			}
		}

		[Fact]
		public void poweredAirlockLetsABotInAndOut()
		{
			Module airlock = poweredAirlock();
			Vector3 outside = mSite - mRight * 15.0f;
			Bot bot = new Bot(TypeList<Specialization, SpecializationList>.find<Carrier>(), outside, Location.Exterior);
			bot.startWalking(airlock.getFloorPosition(), Location.Interior);
			framesWhile(bot, Location.Exterior);
			Assert.Equal(Location.Interior, bot.getLocation());

			bot.startWalking(outside, Location.Exterior);
			framesWhile(bot, Location.Interior);
			Assert.Equal(Location.Exterior, bot.getLocation());
		}

		[Fact]
		public void aColonistLowOnAirOutsideGoesInThroughTheAirlock()
		{
			// The colonist gets no walk order: with its oxygen decayed by 0.6, it is expected to
			// reach the interior through the powered airlock on its own.
			poweredAirlock().getOxygenIndicator().setValue(1.0f);
			Colonist colonist = new Colonist(Play.specialization<Biologist>(), mSite - mRight * 15.0f, Location.Exterior);
			colonist.decayIndicator(CharacterIndicator.Oxygen, 0.6f);
			framesWhile(colonist, Location.Exterior);
			Assert.Equal(Location.Interior, colonist.getLocation());
		}

		[Fact]
		public void builtStorageLaysOutFreeSlotsOnItsFloor()
		{
			Module storage = place<ModuleTypeStorage>(mSite, 1);
			Assert.True(storage.getEmptyStorageSlotCount() > 1);
			// The slot found for the site must lie at least 1 unit inside the module's radius,
			// measured from its floor position.
			StorageSlot slot = storage.findStorageSlot(mSite);
			Vector3 offset = slot.getPosition() - storage.getFloorPosition();
			Assert.True(offset.magnitude < storage.getRadius() - 1.0f);
		}

		[Fact]
		public void splittersAreTheConstructionsWhoseLossCutsTheGrid()
		{
			// The chain is airlock, link, collector, link, tank: the collector and the airlock's
			// link sit between other constructions, while the airlock and the tank are the ends.
			Module[] pair = linkedPair<ModuleTypeAirlock, ModuleTypePowerCollector>();
			Module last = place<ModuleTypeWaterTank>(mSite + mRight * 40.0f, 0);
			link(pair[1], last);
			update(0.1f);

			Assert.True(Grid.isSplitterConstruction(pair[1]));
			Assert.True(Grid.isSplitterConstruction(pair[0].getLink(0)));
			Assert.False(Grid.isSplitterConstruction(pair[0]));
			Assert.False(Grid.isSplitterConstruction(last));
		}
	}
}
