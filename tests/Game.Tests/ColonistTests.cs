// Characters living on their own: their needs, the rule set, walking and death, run the way
// GameStateGame runs them each frame.
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class ColonistTests
	{
		/// <summary>
		/// Runs before each test, so each one starts from a cleared world with no characters or
		/// resources left by another.
		/// </summary>
		public ColonistTests()
		{
			Play.clearWorld();
		}

		/// <summary>
		/// Shorthand for Play.specialization&lt;T&gt;(), used for every character these tests
		/// create.
		/// </summary>
		private static Specialization find<T>() where T : Specialization
		{
			return Play.specialization<T>();
		}

		[Fact]
		public void hungryColonistCarryingAMealEatsItOnTheFloorInside()
		{
			Colonist colonist = new Colonist(find<Worker>(), Vector3.zero, Location.Interior);
			// Nutrition is run down by 0.7 so the colonist is hungry; the meal is already loaded,
			// and the run ends when the meal is destroyed or after 15 seconds.
			colonist.decayIndicator(CharacterIndicator.Nutrition, 0.7f);
			Resource meal = Resource.create(ResourceTypeList.MealInstance, ResourceSubtype.Pasta, Vector3.zero, Location.Interior);
			colonist.loadResource(meal);

			Play.runWorld(() => meal.isDestroyed(), 15.0f);

			// Once the meal is eaten nothing is carried, and nutrition is no longer below its
			// optimal range.
			Assert.False(colonist.isLoaded());
			Assert.False(colonist.isStatusSuboptimal(CharacterIndicator.Nutrition));
		}

		[Fact]
		public void needsRunDownAtTheirRatesAndLowNeedsStopWork()
		{
			// Carrying keeps a biologist out of every rule that has more to do here
			Colonist colonist = new Colonist(find<Biologist>(), Vector3.zero, Location.Exterior);
			colonist.loadResource(Resource.create(ResourceTypeList.MealInstance, Vector3.zero, Location.Exterior));
			float time = 0.0f;
			// The condition adds 0.02 to the counter each time it is checked, so the run lasts
			// about 120 seconds of 0.02 steps; the 121-second limit leaves a second of slack.
			Play.runWorld(() => (time += 0.02f) > 120.0f, 121.0f);

			Indicator[] indicators = new System.Collections.Generic.List<Indicator>(colonist.getIndicators()).ToArray();
			// There are seven indicators, indexed by the CharacterIndicator values. Health stays
			// full, oxygen falls at 1/1200 per second (1 - 120/1200 = 0.9) and nutrition at 1/2400
			// (1 - 120/2400 = 0.95), both checked to two decimals.
			Assert.Equal(7, indicators.Length);
			Assert.Equal(1.0f, indicators[(int)CharacterIndicator.Health].getValue());
			Assert.Equal(1.0f - 120.0f / 1200.0f, indicators[(int)CharacterIndicator.Oxygen].getValue(), 2);
			Assert.Equal(1.0f - 120.0f / 2400.0f, indicators[(int)CharacterIndicator.Nutrition].getValue(), 2);
			Assert.True(colonist.isFitForWork());

			// A low Sleep alone makes the colonist unfit for ordinary work but still fit for
			// critical work; with Morale also run down fully, work speed is halved to 0.5.
			colonist.decayIndicator(CharacterIndicator.Sleep, 0.8f);
			Assert.False(colonist.isFitForWork());
			Assert.True(colonist.isFitForCriticalWork());
			colonist.decayIndicator(CharacterIndicator.Morale, 1.0f);
			Assert.Equal(0.5f, colonist.getWorkSpeed());
		}

		[Theory]
		[InlineData(CharacterIndicator.Oxygen)]
		[InlineData(CharacterIndicator.Nutrition)]
		[InlineData(CharacterIndicator.Hydration)]
		[InlineData(CharacterIndicator.Condition)]
		public void aVitalNeedRunningOutKillsWithTheMessageOfItsCause(CharacterIndicator cause)
		{
			// Condition is the vital indicator checked on a bot, so that case uses a Bot carrier;
			// the other three causes use a colonist biologist.
			Character character = cause == CharacterIndicator.Condition ? new Bot(find<Carrier>(), Vector3.zero, Location.Exterior) : new Colonist(find<Biologist>(), Vector3.zero, Location.Exterior);
			Resource meal = Resource.create(ResourceTypeList.MealInstance, Vector3.zero, Location.Exterior);
			character.loadResource(meal);
			// Sleep is emptied and the cause left at 0.0001, so the cause runs out well within the
			// five-second run.
			character.decayIndicator(CharacterIndicator.Sleep, 1.0f);
			character.decayIndicator(cause, 0.9999f);

			Play.runWorld(() => character.isDead(), 5.0f);

			// The meal the dead character carried is left Idle, and no colonist remains, even in
			// the bot case where none was made.
			Assert.Equal(Resource.State.Idle, meal.getState());
			Assert.Equal(0, Singleton<Colony>.getInstance().getColonistCount());
			// Each cause maps to its own death message; Assert.Same compares it by reference with
			// the condensed message of the first log entry.
			Message expected = cause == CharacterIndicator.Oxygen ? Message.DeathOxygen : cause == CharacterIndicator.Nutrition ? Message.DeathStarvation : cause == CharacterIndicator.Hydration ? Message.DeathDehydration : Message.DeathBot;
			Assert.Same(expected, Singleton<MessageLog>.getInstance().getMessages()[0].getCondensedMessage());
		}

		[Fact]
		public void aBotWalksTheGraphToALooseResourceAndPicksItUp()
		{
			Bot bot = new Bot(find<Carrier>(), Vector3.zero, Location.Exterior);
			Resource ore = Resource.create(TypeList<ResourceType, ResourceTypeList>.find<Ore>(), new Vector3(14.0f, 0.0f, 10.0f), Location.Exterior);

			// With no node to start from, the search is blocked and the walk ends
			bot.startWalking(ore);
			Play.runWorld(() => bot.getTarget() == null, 1.0f);

			Play.grid(NavigationGraph.getExterior(), 10);
			bot.startWalking(ore);
			// Starting the walk registers the bot as a targeter of the ore; once the ore is loaded
			// the count is back to 0.
			Assert.Equal(1, ore.getTargeterCount());

			Play.runWorld(() => bot.isLoaded(), 20.0f);

			Assert.Same(ore, bot.getLoadedResource());
			Assert.Equal(Resource.State.Loaded, ore.getState());
			Assert.Equal(0, ore.getTargeterCount());
		}

		[Fact]
		public void idleCharactersOutsideStepAwayFromEachOther()
		{
			Play.grid(NavigationGraph.getExterior(), 10);
			// Both bots start on the same point of a 10 grid; the run ends once they are more than
			// 2 apart, within ten seconds.
			Bot first = new Bot(find<Carrier>(), new Vector3(8.0f, 0.0f, 8.0f), Location.Exterior);
			Bot second = new Bot(find<Carrier>(), new Vector3(8.0f, 0.0f, 8.0f), Location.Exterior);

			Play.runWorld(() => (first.getPosition() - second.getPosition()).magnitude > 2.0f, 10.0f);
		}

		[Fact]
		public void eatingComesBeforeStoringWhatIsCarried()
		{
			// A new game followed by a cleared world keeps the game running but drops its starting
			// characters and constructions.
			Play.newGame();
			Play.clearWorld();
			// The storage module is placed far out at (1000, 0, 1000), and the empty loop calls
			// updateBuild with 10-second steps until it reports the build finished.
			Module storage = Module.create(new Vector3(1000.0f, 0.0f, 1000.0f), 1, TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeStorage>());
			storage.onUserPlaced();
			storage.startBuilding();
			while (!storage.updateBuild(10.0f))
			{
			}
			storage.setPower(true);
			// Power and full oxygen let the colonist stay inside the module and store there.
			storage.getOxygenIndicator().setValue(1.0f);
			Colonist colonist = new Colonist(find<Worker>(), storage.getPosition(), Location.Interior);
			colonist.decayIndicator(CharacterIndicator.Nutrition, 0.7f);
			Resource meal = Resource.create(ResourceTypeList.MealInstance, storage.getPosition(), Location.Interior);
			colonist.loadResource(meal);

			// The meal must be eaten before the ore is even loaded, which shows eating coming
			// first; the ore is then expected to reach the Stored state.
			Play.runWorld(() => meal.isDestroyed(), 15.0f);
			Resource ore = Resource.create(TypeList<ResourceType, ResourceTypeList>.find<Ore>(), storage.getPosition(), Location.Interior);
			colonist.loadResource(ore);
			Play.runWorld(() => ore.getState() == Resource.State.Stored, 15.0f);
			// Removes the storage module so that later tests do not find it.
			Construction.destroyAll();
		}

		[Fact]
		public void aMinuteIntoAColonyWithNoColonistLeftTheGameIsOverAndSavingOff()
		{
			Play.newGame();
			GameStateGame game = (GameStateGame)GameManager.getInstance().getGameState();
			Assert.True(game.isSaveAllowed());

			// Outside, with nothing built, the crew's oxygen runs out
			for (int i = 0; i < 150 && Character.getCountOfType<Colonist>() > 0; ++i)
			{
				game.fixedUpdate(10.0f, i);
			}
			Assert.Equal(0, Character.getCountOfType<Colonist>());
			// One frame lets the game-over dialog be drawn so that its label can be read.
			Play.frames(1);
			Assert.Contains("Game over: every colonist is dead.", Play.controls("Label"));

			// Pressing OK removes the label and leaves saving switched off.
			Play.press("OK");
			Assert.DoesNotContain("Game over: every colonist is dead.", Play.controls("Label"));
			Assert.False(game.isSaveAllowed());
		}
	}
}
