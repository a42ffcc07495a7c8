// Disasters and security as GameStateGame steps them: the storm managers' timing, the alert rules of
// SecurityManager and its renderer, and intruders fought by armed colonists.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class DisasterTests
	{
		/// <summary>
		/// Seconds per fixed step (0.02), used wherever a test steps ships, managers or
		/// constructions frame by frame.
		/// </summary>
		private const float TimeStep = 0.02f;

		/// <summary>
		/// Runs before each test: clears the world and drops the security, sandstorm and solar
		/// flare managers, so each test gets fresh ones with their timers and alert state reset.
		/// </summary>
		public DisasterTests()
		{
			Play.clearWorld();
			Singleton<SecurityManager>.destroyInstance();
			Singleton<SandstormManager>.destroyInstance();
			Singleton<SolarFlareManager>.destroyInstance();
		}

		private static Resource gunAt(Vector3 position)
		{
			return Resource.create(TypeList<ResourceType, ResourceTypeList>.find<Gun>(), position, Location.Exterior);
		}

		/// <summary>
		/// Descriptions of every logged message, in log order, for comparing with the expected
		/// texts.
		/// </summary>
		private static string[] messages()
		{
			return MessageLog.getInstance().getMessages().Select(m => m.getDescription()).ToArray();
		}

		/// <summary>
		/// Creates a module of type T at level 0, marks it built and powers it, with no placement
		/// or construction time.
		/// </summary>
		private static Module built<T>(Vector3 position) where T : ModuleType
		{
			Module module = Module.create(position, 0, TypeList<ModuleType, ModuleTypeList>.find<T>());
			module.onBuilt();
			module.setPower(true);
			return module;
		}

		[Fact]
		public void intrudersOutOfAColonistShipRaiseTheAlertUntilArmedGuardsShootThemDown()
		{
			Construction.setOnBuiltCallback(construction => { });
			Play.grid(NavigationGraph.getExterior(), 25);
			Vector3 site = new Vector3(24.0f, 0.0f, 24.0f);
			LandingShip ship = LandingShip.create<ColonistShip>(built<ModuleTypeLandingPad>(site), LandingShip.Size.Regular);
			ship.setIntruders();
			// The ship gets at most 10000 steps of 0.02, which is 200 seconds, to land.
			for (int i = 0; i < 10000 && !ship.isLanded(); ++i)
			{
				Ship.updateAll(TimeStep, i);
			}
			// The landing releases two intruders, which raises a yellow alert and logs a single
			// "Intruders!" message.
			Assert.Equal(2, Character.getCountOfType<Intruder>());
			Assert.Equal(AlertState.YellowAlert, SecurityManager.getInstance().getAlertState());
			Assert.Equal(new[] { "Intruders!" }, messages());

			// Three guards stand in a row at x 0, 2 and 4, each with a gun four units ahead on z
			// to pick up and fight with.
			for (int i = 0; i < 3; ++i)
			{
				new Colonist(Play.specialization<Guard>(), new Vector3(2.0f * i, 0.0f, 0.0f), Location.Exterior);
				gunAt(new Vector3(2.0f * i, 0.0f, 4.0f));
			}
			// Both intruders must die within 60 seconds; the alert then drops to none, and the two
			// deaths are logged as one message counted x2.
			Play.runWorld(() => Character.getCountOfType<Intruder>() == 0, 60.0f);
			Assert.Equal(AlertState.NoAlert, SecurityManager.getInstance().getAlertState());
			Assert.Contains("The intruders were killed (x2)", messages());
		}

		[Fact]
		public void aWorkerInsideRunsFromANearIntruder()
		{
			Play.grid(NavigationGraph.getInterior(), 25);
			Colonist worker = new Colonist(Play.specialization<Worker>(), new Vector3(20.0f, 0.0f, 20.0f), Location.Interior);
			// The intruder starts 10 units to the worker's +x side on an interior grid.
			Intruder intruder = new Intruder(new Vector3(30.0f, 0.0f, 20.0f), null);

			// The worker must get more than 20 units away and end below x 10, so it has moved away
			// from the intruder toward -x.
			Play.runWorld(() => (worker.getPosition() - intruder.getPosition()).magnitude > 20.0f, 20.0f);
			Assert.True(worker.getPosition().x < 10.0f);
		}

		[Fact]
		public void aGunArmsAWorkerOnlyForARedAlertAndIsDroppedOnRelease()
		{
			Play.grid(NavigationGraph.getExterior(), 10);
			Colonist worker = new Colonist(Play.specialization<Worker>(), Vector3.zero, Location.Exterior);
			Resource gun = gunAt(new Vector3(6.0f, 0.0f, 0.0f));

			// Without an alert a worker carries a gun like any load
			worker.loadResource(gun);
			Assert.True(worker.isLoaded());
			// Loaded as a plain load, the gun does not set status flag 1 on the worker.
			Assert.False(worker.hasStatusFlag(1));
			worker.unloadResource(Resource.State.Idle);

			SecurityManager.getInstance().setAlertState(AlertState.RedAlert);
			// Under a red alert the worker is expected to take up the gun by itself, gaining flag
			// 1 without holding the gun as a load.
			Play.runWorld(() => worker.hasStatusFlag(1), 10.0f);
			Assert.False(worker.isLoaded());

			// Releasing the weapon clears flag 1 and leaves the gun Idle.
			worker.releaseWeapon();
			Assert.False(worker.hasStatusFlag(1));
			Assert.Equal(Resource.State.Idle, gun.getState());
		}

		[Fact]
		public void alertStatesDropWalksGateGoingOutsideAndDecideWhoFightsOrFlees()
		{
			SecurityManager security = SecurityManager.getInstance();
			Specialization worker = Play.specialization<Worker>();
			Specialization medic = Play.specialization<Medic>();
			Play.grid(NavigationGraph.getExterior(), 5);
			Colonist walker = new Colonist(worker, Vector3.zero, Location.Exterior);
			walker.startWalking(new Vector3(8.0f, 0.0f, 8.0f), Location.Exterior);

			// A yellow alert cancels the walk already under way and closes going outside; medics
			// are on alert, workers flee and guards fight.
			security.setAlertState(AlertState.YellowAlert);
			Assert.Null(walker.getTarget());
			Assert.False(security.isGoingOutsideAllowed());
			Assert.True(security.isSpecializationOnAlert(medic));
			Assert.False(security.isSpecializationOnAlert(worker));
			Assert.True(security.isSpecializationFleeing(worker));
			Assert.True(security.isSpecializationCombating(Play.specialization<Guard>()));

			// A red alert turns workers from fleeing to fighting.
			security.setAlertState(AlertState.RedAlert);
			Assert.True(security.isSpecializationCombating(worker));
			Assert.False(security.isSpecializationFleeing(worker));

			// Back at no alert, going outside is allowed again and medics are off alert.
			security.setAlertState(AlertState.NoAlert);
			Assert.True(security.isGoingOutsideAllowed());
			Assert.False(security.isSpecializationOnAlert(medic));
		}

		[Fact]
		public void alertRendererFlashesTheAlertNameEachHalfSecond()
		{
			GuiAlertRenderer renderer = new GuiAlertRenderer();
			Play.start();
			int before = EngineHost.guiControls.Count;
			// After 0.2 seconds the render adds a control whose text is "Red alert".
			renderer.update(AlertState.RedAlert, 0.2f);
			renderer.render(AlertState.RedAlert);
			Assert.Equal("Red alert", EngineHost.guiControls.Last().text);

			// A further 0.5 seconds takes the timer to 0.7; neither this render nor the NoAlert
			// one adds a control, so the count grows by only one over the three renders.
			renderer.update(AlertState.RedAlert, 0.5f);
			renderer.render(AlertState.RedAlert);
			renderer.update(AlertState.NoAlert, 0.0f);
			renderer.render(AlertState.NoAlert);
			Assert.Equal(before + 1, EngineHost.guiControls.Count);
		}

		[Fact]
		public void sandstormComesWithin40To80MinutesRampsUpAndBlowsOverIn90To180Seconds()
		{
			SandstormManager storm = SandstormManager.getInstance();
			float wait = 0.0f;
			// The storm is stepped in one-second updates; wait counts those taken before it starts
			// and is expected to fall between 2400 and 4800 seconds.
			for (; !storm.isSandstormInprogress(); wait += 1.0f)
			{
				storm.update(1.0f);
			}
			Assert.InRange(wait, 40.0f * 60.0f, 80.0f * 60.0f);
			Assert.Contains("A sandstorm is here", messages());

			float length = 0.0f;
			float peak = 0.0f;
			// length counts the seconds the storm lasts, 90 to 180 plus one for the one-second
			// step, while peak keeps the highest intensity, which must reach 1.0.
			for (; storm.isSandstormInprogress(); length += 1.0f)
			{
				storm.update(1.0f);
				peak = Mathf.Max(peak, storm.getIntensity());
			}
			Assert.InRange(length, 90.0f, 181.0f);
			Assert.Equal(1.0f, peak);
		}

		[Fact]
		public void meteorHitsAModuleWithin30To60MinutesUnlessAChargedLaserShootsItDown()
		{
			Construction.setOnBuiltCallback(construction => { });
			// The planet index is changed first and the meteor manager recreated after it; the
			// index is set back to 0 before the asserts, so a failed assert does not leave it
			// changed.
			PlanetManager.getInstance().setCurrentPlanetIndex(2);
			Singleton<MeteorManager>.destroyInstance();
			MeteorManager meteors = MeteorManager.getInstance();
			Module cabin = built<ModuleTypeCabin>(TerrainGenerator.getInstance().getCenter());
			float wait = 0.0f;
			// One-second updates run until the first message appears; the first hit is expected
			// within 1800 to 3660 seconds and must leave the cabin extremely damaged.
			for (; messages().Length == 0; wait += 1.0f)
			{
				meteors.update(1.0f);
			}
			Assert.InRange(wait, 30.0f * 60.0f, 61.0f * 60.0f);
			Assert.Equal(new[] { StringList.get("message_meteor_hit", cabin.getName()) }, messages());
			Assert.True(cabin.isExtremelyDamaged());

			// A laser charges past half in a minute, then takes the next meteor down in its flight
			built<ModuleTypeAntiMeteorLaser>(cabin.getPosition() + new Vector3(20.0f, 0.0f, 0.0f));
			// 3100 steps of 0.02 give the laser 62 seconds of construction updates; frame % 64
			// cycles the second argument through 0 to 63.
			for (int frame = 0; frame < 3100; ++frame)
			{
				Construction.updateAll(TimeStep, frame % 64);
			}
			// A second meteor is forced and followed for 1000 steps (20 seconds); flushing
			// destroyed objects at each step lets GameObject.Find miss the meteor once it is gone.
			meteors.triggerMeteor();
			for (int frame = 0; frame < 1000; ++frame)
			{
				meteors.update(TimeStep);
				Construction.updateAll(TimeStep, frame % 64);
				EngineHost.flushDestroyed();
			}
			PlanetManager.getInstance().setCurrentPlanetIndex(0);
			// Only the first hit's message remains, and no meteor object is left.
			Assert.Single(messages());
			Assert.Null(GameObject.Find("Meteor"));
		}

		[Fact]
		public void solarFlareWaitsForEarlyDayAndNoSandstorm()
		{
			// Uses the same planet index as the meteor test and sets it back to 0 before the
			// asserts.
			PlanetManager.getInstance().setCurrentPlanetIndex(2);
			SolarFlareManager flare = SolarFlareManager.getInstance();
			EnvironmentManager.getInstance().setTimeOfDay(0.5f);
			// 240 minutes of one-second updates at time of day 0.5 bring no flare.
			for (int second = 0; second < 240 * 60; ++second)
			{
				flare.update(1.0f);
			}
			Assert.False(flare.isSolarFlareInprogress());

			// At time of day 0.1 the flare is still held back while a sandstorm is in progress;
			// once the sandstorm manager is dropped, a single update starts it.
			SandstormManager.getInstance().triggerSandstorm();
			EnvironmentManager.getInstance().setTimeOfDay(0.1f);
			flare.update(1.0f);
			Assert.False(flare.isSolarFlareInprogress());

			Singleton<SandstormManager>.destroyInstance();
			flare.update(1.0f);
			PlanetManager.getInstance().setCurrentPlanetIndex(0);
			Assert.True(flare.isSolarFlareInprogress());
			Assert.Contains("A solar flare is here", messages());
		}
	}
}
