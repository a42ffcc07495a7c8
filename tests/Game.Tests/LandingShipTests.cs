// Landing ships in a new game: the colonist ship's cycle on a landing pad, the merchant's trade,
// and the visitors of an accepted transmission. The ships are flown by Ship.updateAll.
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Planetbase.Tests
{
	public class LandingShipTests
	{
		// A built, powered module of the type beside the colony ship
		private static Module builtModule<T>(float distance) where T : ModuleType
		{
			// The offset runs along the world forward axis from the colony ship, so a negative
			// distance puts the module on the other side of the ship.
			Vector3 position = Ship.getFirstOfType<ColonyShip>().getPosition() + Vector3.forward * distance;
			Module module = Module.create(position, 0, TypeList<ModuleType, ModuleTypeList>.find<T>());
			// The module is placed, built and powered at once, with no construction time.
			module.onPlaced();
			module.onBuilt();
			module.setPower(true);
			return module;
		}

		// Flies the ships for up to so many fixed steps, until the condition holds
		private static bool fly(int count, Func<bool> until)
		{
			// The condition is checked before each 0.02 step and once more at the end, so the
			// result tells whether it held within count steps; a count of 0 flies nothing and only
			// checks.
			for (int i = 0; i < count && !until(); ++i)
			{
				Ship.updateAll(0.02f, i);
			}
			return until();
		}

		// The visitor whose box a ray straight down through a visitor's object meets
		private static Visitor nearestVisitor()
		{
			foreach (GameObject gameObject in EngineHost.activeObjects)
			{
				float distance;
				// Only objects whose name starts with "Visitor (" are tried. The ray starts 10
				// above the object and points straight down, and a hit is kept only if it is a
				// Visitor; the first one in activeObjects order is returned, or null if there is
				// none.
				Visitor visitor = gameObject.name.StartsWith("Visitor (") ? Character.selectionCast(new Ray(gameObject.transform.position + Vector3.up * 10.0f, Vector3.down), out distance) as Visitor : null;
				if (visitor != null)
				{
					return visitor;
				}
			}
			return null;
		}

		[Fact]
		public void aColonistShipLandsOnTheFreePadLeavesItsColonistsAndTakesOff()
		{
			Play.newGame();
			Module pad = builtModule<ModuleTypeLandingPad>(30.0f);
			// With the pad unpowered, 20 minutes of manager updates send no landing ship.
			pad.setPower(false);
			LandingShipManager.getInstance().update(20.0f * Util.MinuteInSeconds);
			Assert.Null(Ship.getFirstOfType<LandingShip>());

			pad.setPower(true);
			// Once the pad is powered, one short update is enough for a colonist ship to be sent
			// to it.
			LandingShipManager.getInstance().update(0.02f);
			ColonistShip ship = Ship.getFirstOfType<ColonistShip>();
			// While that ship holds the pad, another 20 minutes bring no merchant.
			LandingShipManager.getInstance().update(20.0f * Util.MinuteInSeconds);
			Assert.Null(Ship.getFirstOfType<MerchantShip>());

			int colonists = Character.getCountOfType<Colonist>();
			Assert.True(fly(10000, () => ship.isLanded()));
			// The landing adds four colonists; after takeoff the pad has no targeters left.
			Assert.Equal(colonists + 4, Character.getCountOfType<Colonist>());
			Assert.True(fly(10000, () => Ship.getFirstOfType<ColonistShip>() == null));
			Assert.Equal(0, pad.getTargeterCount());
		}

		[Fact]
		public void aTradeGivesTheColonysGoodsForTheMerchantsByValueAndTheShipWaitsForThem()
		{
			Play.newGame();
			MerchantShip ship = (MerchantShip)LandingShip.create<MerchantShip>(builtModule<ModuleTypeLandingPad>(30.0f), LandingShip.Size.Regular);
			Assert.True(fly(10000, () => ship.canTrade()));

			List<Product> products = ship.getProducts();
			List<Product> goods = TypeList<ResourceType, ResourceTypeList>.get().ConvertAll(type => (Product)new ProductResource(type));
			// Picks the first resource product other than Metal that the merchant has in stock;
			// goods lists every resource type, and goods[0] is sold as metal below.
			int wanted = products.FindIndex(product => product is ProductResource && product.getId() != "Metal" && ship.getStock(products.IndexOf(product)) > 0);
			ResourceType wantedType = ((ProductResource)products[wanted]).getResourceType();
			int[] bought = new int[products.Count];
			int[] sold = new int[goods.Count];
			bought[wanted] = 1;
			// Integer division gives the most units of goods[0] worth less than the wanted
			// product. With values 30 and 7, (30 - 1) / 7 = 4 units are worth 28, which is too
			// little; one more unit, worth 35, pays for it.
			sold[0] = (products[wanted].getValue() - 1) / goods[0].getValue();
			Assert.False(ship.isTradeValid(bought, goods, sold));
			sold[0] += 1;
			Assert.True(ship.isTradeValid(bought, goods, sold));
			// Adding a full cargo space of the second good makes the trade invalid again.
			sold[1] = MerchantShip.CargoSpace;
			Assert.False(ship.isTradeValid(bought, goods, sold));

			// More metal than the colony has: nothing stays marked
			ResourceAmounts before = Resource.getTotalAmounts();
			sold[1] = 0;
			// Offering one unit of metal more than the colony holds fails, and the colony's metal
			// total is unchanged.
			sold[0] = before.getAmount(ResourceTypeList.MetalInstance) + 1;
			Assert.False(ship.trade(bought, goods, sold));
			Assert.Equal(before.getAmount(ResourceTypeList.MetalInstance), Resource.getTotalAmounts().getAmount(ResourceTypeList.MetalInstance));

			// Two units of metal buy one unit: the ship's stock drops by one, and the colony gains
			// one of that type and loses two metal.
			sold[0] = 2;
			int stock = ship.getStock(wanted);
			Assert.True(ship.trade(bought, goods, sold));
			Assert.Equal(stock - 1, ship.getStock(wanted));
			Assert.Equal(before.getAmount(wantedType) + 1, Resource.getTotalAmounts().getAmount(wantedType));
			Assert.Equal(before.getAmount(ResourceTypeList.MetalInstance) - 2, Resource.getTotalAmounts().getAmount(ResourceTypeList.MetalInstance));

			// It stays until a carrier has brought both units aboard
			Character carrier = Character.create(TypeList<Specialization, SpecializationList>.find<Carrier>(), ship.getPosition(), Location.Exterior);
			for (int i = 0; i < 2; ++i)
			{
				// The first pass flies no steps and the second flies 2000 (40 seconds), so the
				// ship is seen still waiting while a unit remains undelivered.
				fly(2000 * i, () => false);
				Assert.True(ship.isLanded());
				carrier.loadResource(Resource.findTraded(carrier));
				// The walk's target point lies one radius behind the ship, against its direction.
				carrier.startWalking(new Target(ship, ship.getPosition() - ship.getDirection() * ship.getRadius()));
				// The rule reports true and leaves the carrier with no load.
				Assert.True(new AiRuleTradeResource().update(carrier));
				Assert.Null(carrier.getLoadedResource());
			}
			Assert.True(fly(10000, () => Ship.getFirstOfType<MerchantShip>() == null));
		}

		[Fact]
		public void anAcceptedTransmissionBringsVisitorsWhoBoardTheirShipBeforeItLeaves()
		{
			Play.newGame();
			builtModule<ModuleTypeLandingPad>(30.0f);
			builtModule<ModuleTypeRadioAntenna>(-30.0f);
			List<Message> messages = MessageLog.getInstance().getMessages();
			for (int i = 0; i < 100 && !messages.Exists(message => message.getDescription() == "A transmission was received"); ++i)
			{
				// Ten-minute updates run, up to 100 of them, until the transmission message
				// appears; clicking it, drawing a frame and pressing Yes accepts it.
				VisitorEventManager.getInstance().update(10.0f * Util.MinuteInSeconds);
			}
			messages.Find(message => message.getDescription() == "A transmission was received").onClick(0);
			Play.frames(1);
			Play.press("Yes");
			LandingShipManager.getInstance().update(0.02f);
			VisitorShip ship = Ship.getFirstOfType<VisitorShip>();
			Assert.True(fly(10000, () => ship.isLanded()));

			// A ship of radius 4 brings three visitors, and a larger one six.
			Assert.Equal(ship.getRadius() == 4.0f ? 3 : 6, Character.getCountOfType<Visitor>());
			while (Character.getCountOfType<Visitor>() > 0)
			{
				// It waits for the last one to board
				fly(Character.getCountOfType<Visitor>() == 1 ? 2000 : 0, () => false);
				Assert.True(ship.isLanded());
				// Each pass takes whichever visitor the downward ray finds, checks that it belongs
				// to this ship and makes it board; the ship must stay landed throughout.
				Visitor visitor = nearestVisitor();
				Assert.Same(ship, visitor.getOwnedShip());
				visitor.startWalking(new Target(ship));
				Assert.True(new AiRuleBoardShip().update(visitor));
			}
			Assert.True(fly(10000, () => Ship.getFirstOfType<VisitorShip>() == null));
		}
	}
}
