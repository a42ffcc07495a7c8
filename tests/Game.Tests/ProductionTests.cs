// Components at work: placing them from the edit menu, producers run by their operators, carriers
// feeding transformers under the manufacture limits, and colonists using beds and water dispensers.
using System;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	// One new game for the class, whose crew leaves: each test brings its own characters
	public class ProductionGame
	{
		/// <summary>
		/// xUnit builds this fixture once for the test class, so the cost of a new game is paid
		/// once.
		/// </summary>
		public ProductionGame()
		{
			Play.newGame();
		}
	}

	/// <summary>
	/// xUnit makes a new instance for each test and disposes it afterwards, so the constructor and
	/// Dispose bracket every test.
	/// </summary>
	public class ProductionTests : IClassFixture<ProductionGame>, IDisposable
	{
		/// <summary>
		/// A point on the ground at height zero, which the constructor computes and flattens.
		/// </summary>
		private readonly Vector3 mSite;

		public ProductionTests(ProductionGame game)
		{
			// Flat ground where the camera looks, at the middle of the screen
			Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));
			// Intersects the view ray with the plane y = 0: with origin.y 30 and direction.y -0.5
			// the ratio is -60, so the point is origin + 60 * direction and its y is 30 - 30 = 0;
			// the camera has to look downward for this to give a point.
			mSite = ray.origin - ray.direction * (ray.origin.y / ray.direction.y);
			TerrainGenerator.getInstance().flatten(mSite, 40.0f, 0.0f);
			// Removes the landed crew and everything else in the world, so each test starts with
			// only what it creates.
			Play.clearWorld();
		}

		public void Dispose()
		{
			Selection.clear();
			Play.clearWorld();
			// The carrier test changes a manufacture limit, and destroying the singleton brings
			// back the defaults for the next test.
			Singleton<ManufactureLimits>.destroyInstance();
			// Finishes pending destructions so the next test sees no objects from this one.
			EngineHost.flushDestroyed();
		}

		// A built, powered and aired module of the type, the offset along x from the site
		private Module module<T>(float offset = 0.0f) where T : ModuleType
		{
			return Play.module<T>(mSite + new Vector3(offset, 0.0f, 0.0f));
		}

		private static void wait(float seconds)
		{
			float time = 0.0f;
			// Each step adds 0.02, the same step runWorld uses, so this runs about seconds / 0.02
			// steps; the extra second of limit lets runWorld's final Assert.True(done()) pass.
			Play.runColony(() => (time += 0.02f) > seconds, seconds + 1.0f);
		}

		private static Resource resource<T>(Vector3 position) where T : ResourceType
		{
			return Resource.create(TypeList<ResourceType, ResourceTypeList>.find<T>(), position, Location.Interior);
		}

		private static int stock<T>() where T : ResourceType
		{
			// Sums the type over every resource in the world, wherever it lies.
			return Resource.getTotalAmounts().getAmount(TypeList<ResourceType, ResourceTypeList>.find<T>());
		}

		[Fact]
		public void theEditMenuPlacesAProcessorThatTurnsOreIntoMetalWhenOperated()
		{
			Module plant = module<ModuleTypeProcessingPlant>();
			// The plant is linked to an airlock 20 along x, and the link is built on the next
			// line.
			Module.linkModules(plant, module<ModuleTypeAirlock>(20.0f), true);
			Play.build(plant.getLink(0));
			Play.clickAt(plant.getPosition());
			Play.press("Edit");
			// The edit menu lists the module's components as buttons; this one only shows that the
			// list is there.
			Assert.Contains("Bot Repair Station", Play.controls("Button"));
			Play.press("Processor");
			// Waits a few frames after the menu click before clicking in the world.
			Play.frames(20);
			Play.clickAt(plant.getPosition() + new Vector3(2.0f, 0.0f, 0.0f));
			// Finds the component placed near the plant that is still in the Placed state, before
			// anything is built.
			ConstructionComponent processor = ConstructionComponent.find(plant.getPosition(), BuildableState.Placed, 0);
			Play.frames(20);
			Play.clickAt(processor.getPosition());
			Assert.Same(processor, Selection.getSelected());
			// With nothing built yet, the selected processor's panel shows zero progress.
			Assert.Contains("Build progress: 0%", Play.controls("Label"));
			Play.key(KeyCode.Escape);

			Play.build(processor);
			// Its grid, with no generator, found no power for the plant
			plant.setPower(true);
			processor.embedResource(resource<Ore>(processor.getPosition()));
			Interaction.create<InteractionOperate>(Play.colonist<Engineer>(plant), processor);
			// Runs until one unit of metal exists, allowing 40 seconds; the next line then needs
			// the embedded ore consumed.
			Play.runColony(() => stock<Metal>() == 1, 40.0f);
			Assert.Equal(0, stock<Ore>());
		}

		[Fact]
		public void aProducerWorksOnlyWhileOperatedAndTheMealMakerCooksItsRecipe()
		{
			Module canteen = module<ModuleTypeCanteen>();
			canteen.setHasWater(true);
			ConstructionComponent maker = Play.component<MealMaker>(canteen, new Vector3(2.0f, 0.0f, 0.0f));
			maker.embedResource(resource<Vegetables>(maker.getPosition()));
			// With vegetables inside but no operator, 25 seconds pass and no meal is made.
			wait(25.0f);
			Assert.Equal(0, stock<Meal>());

			Interaction.create<InteractionOperate>(Play.colonist<Biologist>(canteen), maker);
			Play.runColony(() => stock<Meal>() == 1, 25.0f);
			Assert.Equal(0, stock<Vegetables>());
			// The meal nearest the maker has the salad subtype, the recipe made from vegetables.
			Assert.Equal(ResourceSubtype.Salad, Resource.findNearest(maker.getPosition(), null).getSubtype());
		}

		[Fact]
		public void carriersFeedATransformerOnlyWhileItsProductIsUnderTheManufactureLimit()
		{
			Module canteen = module<ModuleTypeCanteen>();
			canteen.setHasWater(true);
			ConstructionComponent maker = Play.component<MealMaker>(canteen, new Vector3(2.0f, 0.0f, 0.0f));
			// This meal already brings the meal stock to the limit of 1 set below.
			resource<Meal>(canteen.getPosition() + new Vector3(0.0f, 0.0f, 3.0f));
			Resource vegetables = resource<Vegetables>(canteen.getPosition() + new Vector3(-2.0f, 0.0f, 0.0f));
			Bot carrier = new Bot(Play.specialization<Carrier>(), canteen.getPosition(), Location.Interior);
			RefInt limit = Singleton<ManufactureLimits>.getInstance().getResourceLimit(ResourceTypeList.MealInstance);
			limit.set(1);
			wait(2.0f);
			// At the limit no transformer is offered for vegetables and nothing targets them, so
			// the carrier leaves them alone.
			Assert.Null(ConstructionComponent.findTransformer(carrier, vegetables.getResourceType()));
			Assert.False(vegetables.anyTargeters());

			limit.set(2);
			// Raising the limit to 2 leaves room for one more meal, and the carrier then brings
			// the vegetables into the maker.
			Play.runColony(() => maker.contains(vegetables.getResourceType()), 30.0f);
		}

		[Fact]
		public void transformersAreListedNearestFirstAndTheNearestIsFedFirstThenRun()
		{
			Module plant = module<ModuleTypeProcessingPlant>();
			ConstructionComponent far = Play.component<Processor>(plant, new Vector3(3.0f, 0.0f, 0.0f));
			ConstructionComponent near = Play.component<Processor>(plant, new Vector3(-3.0f, 0.0f, 0.0f));
			// The carrier stands at -1 on x, 2 from the near processor at -3 and 4 from the far
			// one at +3.
			Bot carrier = new Bot(Play.specialization<Carrier>(), plant.getPosition() + new Vector3(-1.0f, 0.0f, 0.0f), Location.Interior);
			resource<Ore>(carrier.getPosition());

			TransformerList transformers = ConstructionComponent.findTransformers(carrier);
			Assert.Same(near, transformers.getTransformer(0).getTransformer());
			// Adding the far processor with the near one's distance places it right after the near
			// entry, before the far entry already listed at the larger distance.
			transformers.add(new TransformerEntry(far, transformers.getTransformer(0).getDistance(), null));
			Assert.Equal(new[] { near, far, far }, transformers.mTransformers.ConvertAll(entry => entry.getTransformer()));

			Play.runColony(() => near.contains(ResourceTypeList.OreInstance), 20.0f);
			// Only the nearest processor is fed.
			Assert.False(far.contains(ResourceTypeList.OreInstance));

			// Having fed it, the carrier leaves it to the engineer who runs it
			Play.colonist<Engineer>(plant);
			Play.runColony(() => near.anyInteractions(), 20.0f);
		}

		[Fact]
		public void aThirstyEngineerDrinksAtTheDispenserHeMaintainsAndNotAgainBeforeItsCooldown()
		{
			Module canteen = module<ModuleTypeCanteen>();
			canteen.setHasWater(true);
			Play.component<WaterDispenser>(canteen, new Vector3(3.0f, 0.0f, 0.0f));
			Colonist engineer = Play.colonist<Engineer>(canteen);
			// Lowers hydration far enough to send the engineer to the dispenser, and the run waits
			// until hydration is full again.
			engineer.decayIndicator(CharacterIndicator.Hydration, 0.6f);
			Play.runColony(() => engineer.isStatusMaxedOut(CharacterIndicator.Hydration), 20.0f);

			engineer.decayIndicator(CharacterIndicator.Hydration, 0.6f);
			// Right after drinking no restorer is found for hydration, so the second recovery
			// within 45 seconds has to wait out the dispenser's cooldown.
			Assert.Null(ConstructionComponent.findRestorer(engineer, CharacterIndicator.Hydration));
			Play.runColony(() => engineer.isStatusMaxedOut(CharacterIndicator.Hydration), 45.0f);
		}

		[Fact]
		public void aWornBotRepairsItselfAtTheStation()
		{
			Module plant = module<ModuleTypeProcessingPlant>();
			Play.component<BotRepairStation>(plant, new Vector3(3.0f, 0.0f, 0.0f));
			Bot carrier = new Bot(Play.specialization<Carrier>(), plant.getPosition(), Location.Interior);
			// Halves the bot's condition; the run needs it back to full within 60 seconds.
			carrier.decayIndicator(CharacterIndicator.Condition, 0.5f);
			Play.runColony(() => carrier.isStatusMaxedOut(CharacterIndicator.Condition), 60.0f);
		}

		[Fact]
		public void aBedBelongsToTheFirstColonistWithoutOneWhoAloneSleepsInIt()
		{
			Module cabin = module<ModuleTypeCabin>();
			// The owner is created before the other guard and before the bed, so the bed goes to
			// it.
			Colonist owner = Play.colonist<Guard>(cabin);
			Colonist other = Play.colonist<Guard>(cabin);
			ConstructionComponent bed = Play.component<Bed>(cabin, new Vector3(3.0f, 0.0f, 0.0f));
			other.decayIndicator(CharacterIndicator.Sleep, 0.6f);
			owner.decayIndicator(CharacterIndicator.Sleep, 0.6f);
			Play.runColony(() => owner.isStatusMaxedOut(CharacterIndicator.Sleep), 90.0f);
			// The other guard is still low on sleep after the owner wakes rested, so it never used
			// the owner's bed.
			Assert.True(other.isIndicatorLow(CharacterIndicator.Sleep));

			bed.destroy();
			// With the first bed gone the owner has none, and a new bed goes to it again.
			Assert.Same(owner, Human.findOwnerForComponent(Play.component<Bed>(cabin, new Vector3(-3.0f, 0.0f, 0.0f))));
		}
	}
}
