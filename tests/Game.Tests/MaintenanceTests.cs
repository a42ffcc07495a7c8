// Maintenance: constructions and components wearing down and their repairers, worn bots and the
// injured restored by engineers and medics, and the condition timers.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	// One new game for the class, whose crew leaves: each test brings its own characters
	public class MaintenanceGame
	{
		/// <summary>
		/// Set once in the fixture and read by every test of the class as the place to build.
		/// </summary>
		public readonly Vector3 site;

		// Flat ground 40 from the centre, away from the colony ship
		public MaintenanceGame()
		{
			// xUnit runs the class fixture once for all MaintenanceTests, so this new game is
			// shared by the tests.
			Play.newGame();
			Vector3 centre = new Vector3(1000.0f, 0.0f, 1000.0f);
			// The direction from the colony ship to the centre is flattened by zeroing y, so the
			// site lies 40 units from the centre on the side away from the ship.
			Vector3 away = centre - Ship.getFirstOfType<ColonyShip>().getPosition();
			away.y = 0.0f;
			site = centre + away.normalized * 40.0f;
			TerrainGenerator.getInstance().flatten(site, 40.0f, 0.0f);
		}
	}

	public class MaintenanceTests : IClassFixture<MaintenanceGame>, IDisposable
	{
		private readonly Vector3 mSite;

		/// <summary>
		/// Each test still starts from a cleared world, even though the game itself is shared.
		/// </summary>
		public MaintenanceTests(MaintenanceGame game)
		{
			mSite = game.site;
			Play.clearWorld();
		}

		/// <summary>
		/// Runs after each test; flushing destroyed objects keeps them from carrying over into the
		/// next test.
		/// </summary>
		public void Dispose()
		{
			Play.clearWorld();
			EngineHost.flushDestroyed();
		}

		// A built, powered and aired module of the type, the offset from the site
		private Module module<T>(float offset = 0.0f) where T : ModuleType
		{
			return Play.module<T>(mSite + new Vector3(offset, 0.0f, 0.0f));
		}

		/// <summary>
		/// The resource is placed 3 units along z from the module's centre, inside.
		/// </summary>
		private static Resource resource<T>(Module module) where T : ResourceType
		{
			return Resource.create(TypeList<ResourceType, ResourceTypeList>.find<T>(), module.getPosition() + new Vector3(0.0f, 0.0f, 3.0f), Location.Interior);
		}

		private static Indicator condition(Selectable selectable)
		{
			// Returns null if the selectable has no indicator named "Condition".
			return new List<Indicator>(selectable.getIndicators()).Find(indicator => indicator.getName() == "Condition");
		}

		[Fact]
		public void anEngineerRepairsAWornProcessorAndAMedicHealsAnInjuredWorkerInAMedicalBed()
		{
			Module plant = module<ModuleTypeProcessingPlant>();
			ConstructionComponent processor = Play.component<Processor>(plant, new Vector3(3.0f, 0.0f, 0.0f));
			// The processor starts half worn, so the engineer has a repair to do.
			condition(processor).setValue(0.5f);
			// The engineer at the processor and the worker at the bed, so that whatever the ground, the
			// repair has started and the worker lies down before the medic has fetched the supplies
			Colonist engineer = new Colonist(Play.specialization<Engineer>(), processor.getPosition(), Location.Interior);
			Module sickBay = module<ModuleTypeSickBay>(20.0f);
			ConstructionComponent bed = Play.component<MedicalBed>(sickBay, new Vector3(3.0f, 0.0f, 0.0f));
			Colonist medic = Play.colonist<Medic>(sickBay);
			Colonist worker = new Colonist(Play.specialization<Worker>(), bed.getPosition(), Location.Interior);
			worker.decayIndicator(CharacterIndicator.Health, 0.4f);
			worker.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
			Resource supplies = resource<MedicalSupplies>(sickBay);

			// The first run ends once the worker waits for healing and the medic carries supplies;
			// the bed must be what the worker waits at, while the engineer is already repairing.
			Play.runColony(() => worker.getFirstInteraction() is InteractionWaitForHealing && medic.isCarrying(supplies.getResourceType()), 30.0f);
			Assert.Same(bed, worker.getFirstInteraction().getSelectable());
			Assert.IsType<InteractionRepairBuildable>(engineer.getFirstInteraction());
			// Next the medic starts restoring, and the interaction's passive description names the
			// medic.
			Play.runColony(() => medic.getFirstInteraction() is InteractionRestore, 30.0f);
			Assert.Equal("Being healed by " + medic.getName(), medic.getFirstInteraction().getPassiveDescription());
			// Once neither character has interactions left, the supplies are used up, the
			// condition is cleared and health is full.
			Play.runColony(() => !worker.anyInteractions() && !engineer.anyInteractions(), 60.0f);
			Assert.True(supplies.isDestroyed());
			Assert.Null(worker.getCondition());
			Assert.True(worker.isStatusMaxedOut(CharacterIndicator.Health));
			// Full when the repair ended, wearing again since
			Assert.InRange(condition(processor).getValue(), 0.95f, 1.0f);
		}

		// Decay only counts in the constructions' ticks
		private static void tick(float seconds)
		{
			// One-second construction updates, one for each whole second asked for; frame & 63
			// cycles the second argument through 0 to 63.
			for (int frame = 0; frame < seconds; ++frame)
			{
				Construction.updateAll(1.0f, frame & 63);
			}
		}

		[Fact]
		public void modulesWearOnlyAfter2400SecondsBuiltAndUnusedComponentsAtTheirOwnRate()
		{
			Module airlock = module<ModuleTypeAirlock>();
			ConstructionComponent processor = Play.component<Processor>(module<ModuleTypeProcessingPlant>(20.0f), new Vector3(3.0f, 0.0f, 0.0f));
			// After 2300 seconds the airlock, built less than 2400 seconds ago, is still at 1.0;
			// the unused processor has already worn enough to count as damaged for an engineer,
			// though not for a worker.
			tick(2300.0f);
			Assert.Equal(1.0f, condition(airlock).getValue());
			Assert.True(processor.isDamaged(Play.specialization<Engineer>()));
			Assert.False(processor.isDamaged(Play.specialization<Worker>()));

			condition(processor).setValue(1.0f);
			tick(600.0f);
			// At 2900 seconds the airlock has worn for 500 seconds, and at 1/28800 per second that
			// gives 1 - 500/28800 ≈ 0.983, inside bounds set 100 seconds either side.
			Assert.InRange(condition(airlock).getValue(), 1.0f - 600.0f / 28800.0f, 1.0f - 400.0f / 28800.0f);
			// The processor, reset to 1.0, loses about half of its condition over the same 600
			// seconds.
			Assert.InRange(condition(processor).getValue(), 0.45f, 0.55f);
		}

		// Linked to the module, built and half worn
		private static Module linked(Module module, Module other)
		{
			// The new link is the module's last one, and it is built through Play.build.
			Module.linkModules(module, other, true);
			Play.build(module.getLink(module.getLinkCount() - 1));
			other.debugDamage(0.5f);
			return other;
		}

		[Fact]
		public void botsTakeAnExtremelyDamagedInteriorModuleFirstAndHumansLeaveItOnceItsAirIsGone()
		{
			Module airlock = module<ModuleTypeAirlock>();
			Module near = linked(airlock, module<ModuleTypeCabin>(-20.0f));
			Module far = linked(airlock, module<ModuleTypeCabin>(20.0f));
			// far gets a second 0.5 of damage on top of the one from linked, and its oxygen is
			// emptied; near keeps a single 0.5.
			far.debugDamage(0.5f);
			far.getOxygenIndicator().setValue(0.0f);
			Colonist engineer = Play.colonist<Engineer>(near);
			Bot constructor = new Bot(Play.specialization<Constructor>(), near.getPosition(), Location.Interior);

			// The run ends once both have chosen work; the engineer takes the near cabin and the
			// bot the far, airless one.
			Play.runColony(() => engineer.getFirstInteraction() != null && constructor.getFirstInteraction() != null, 30.0f);
			Assert.Same(near, engineer.getFirstInteraction().getSelectable());
			Assert.Same(far, constructor.getFirstInteraction().getSelectable());
		}

		[Fact]
		public void aBotInsideWalksThroughTheLockedDoorsOfAMeteorHitModuleAndRepairsIt()
		{
			Module airlock = module<ModuleTypeAirlock>();
			Module cabin = linked(airlock, module<ModuleTypeCabin>(20.0f));
			// The impact leaves the cabin locked; the bot starts in the airlock and must reach and
			// fully repair the cabin within 120 seconds, after which it is unlocked.
			cabin.onMeteorImpact();
			Assert.True(cabin.isLocked());
			Bot constructor = new Bot(Play.specialization<Constructor>(), airlock.getPosition(), Location.Interior);

			Play.runColony(() => condition(cabin).getValue() >= 1.0f, 120.0f);
			Assert.False(cabin.isLocked());
		}

		[Fact]
		public void aBiologistRepairsAWornVegetablePadOnlyWhileMealsAreFewerThanColonists()
		{
			Module biodome = module<ModuleTypeBiodome>();
			biodome.setHasWater(true);
			ConstructionComponent pad = Play.component<VegetablePad>(biodome, new Vector3(3.0f, 0.0f, 0.0f));
			condition(pad).setValue(0.5f);
			Colonist biologist = Play.colonist<Biologist>(biodome);
			Resource meal = resource<Meal>(biodome);
			// For about ten seconds, with one meal for one biologist, no repair starts and the pad
			// does not recover.
			float time = 0.0f;
			Play.runColony(() => (time += 0.02f) > 10.0f, 11.0f);
			Assert.False(pad.getFirstInteraction() is InteractionRepairBuildable);
			Assert.True(condition(pad).getValue() <= 0.5f);

			// With no meal left, meals are fewer than colonists, and the repair is expected to
			// start within ten seconds.
			meal.destroy();
			Play.runColony(() => pad.getFirstInteraction() is InteractionRepairBuildable, 10.0f);
		}

		[Fact]
		public void anEngineerFetchesSparesForAWornBotAndRepairsItWhereItIs()
		{
			Module cabin = module<ModuleTypeCabin>();
			Bot carrier = new Bot(Play.specialization<Carrier>(), cabin.getPosition() + new Vector3(2.0f, 0.0f, 0.0f), Location.Interior);
			// The bot starts half worn, two units from the centre of the cabin where the engineer
			// is placed.
			carrier.decayIndicator(CharacterIndicator.Condition, 0.5f);
			Colonist engineer = Play.colonist<Engineer>(cabin);
			Resource spares = resource<Spares>(cabin);

			// The engineer turns to restoring the bot; afterwards its condition is full, the
			// spares are used up and nothing restoreable remains.
			Play.runColony(() => engineer.getFirstInteraction() is InteractionRestore, 20.0f);
			Assert.Same(carrier, engineer.getFirstInteraction().getSelectable());
			Play.runColony(() => carrier.isStatusMaxedOut(CharacterIndicator.Condition) && spares.isDestroyed(), 30.0f);
			Assert.Null(Character.findRestoreable(engineer));
		}

		// A sickness of 20 to 40 seconds
		private class Fever : ConditionType
		{
			public Fever()
			{
				// mMinTime and mMaxTime bound the condition's length in seconds.
				mMinTime = 20.0f;
				mMaxTime = 40.0f;
			}
		}

		[Fact]
		public void aTimedConditionPassesByItselfInjuriesLastAndTheContagionTimerWindsBack30Seconds()
		{
			Module cabin = module<ModuleTypeCabin>();
			Colonist sick = Play.colonist<Worker>(cabin);
			Colonist injured = Play.colonist<Worker>(cabin);
			sick.setCondition(new Fever());
			injured.setCondition(TypeList<ConditionType, ConditionTypeList>.find<ConditionTraumaInjuries>());
			float time = 0.0f;
			// At 19 seconds the fever, which lasts at least 20, is still there, and the injury's
			// contagion time reads about 19; resetting winds it back 30, to 19 - 30 = -11.
			Play.runColony(() => (time += 0.02f) > 19.0f, 20.0f);
			Assert.NotNull(sick.getCondition());
			Assert.InRange(injured.getCondition().getContagionTime(), 18.9f, 19.1f);
			injured.getCondition().resetContagionTime();
			Assert.InRange(injured.getCondition().getContagionTime(), -11.1f, -10.9f);

			// Up to 22 more seconds, 41 in all, runs past the fever's 40-second maximum, while the
			// injury stays.
			Play.runColony(() => sick.getCondition() == null, 22.0f);
			Assert.NotNull(injured.getCondition());
		}
	}
}
