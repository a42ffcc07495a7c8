/*
 * A landing ship that trades with the colony while it stands on the landing pad. It comes with a
 * stock of products: resources, bots (the specializations with a trade value) and the techs the
 * colony lacks. A trade gives the colony's goods for the merchant's by value, within the ship's
 * cargo space: the bought goods come out behind the ship at once, while the sold resources are
 * marked for carriers to bring aboard, and the ship waits for them before it takes off.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class MerchantShip : LandingShip
	{
		public const int CargoSpace = 60;

		private List<Product> mProducts = new List<Product>();
		private List<int> mStock = new List<int>();
		private int mPendingCargo;

		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabMerchantShip");
		}

		protected override void init(Module targetModule, Size size, VisitorShipType visitorShipType)
		{
			base.init(targetModule, size, visitorShipType);
			foreach (ResourceType resourceType in TypeList<ResourceType, ResourceTypeList>.get())
			{
				addProduct(new ProductResource(resourceType), Random.Range(0, 6));
			}
			foreach (Specialization specialization in TypeList<Specialization, SpecializationList>.get())
			{
				if (specialization.getValue() > 0)
				{
					addProduct(new ProductBot(specialization), Random.Range(0, 3));
				}
			}
			foreach (Tech tech in TypeList<Tech, TechList>.get())
			{
				if (!TechManager.getInstance().isAcquired(tech))
				{
					addProduct(new ProductTech(tech), 1);
				}
			}
		}

		private void addProduct(Product product, int amount)
		{
			mProducts.Add(product);
			mStock.Add(amount);
		}

		public bool canTrade()
		{
			return isLanded();
		}

		public List<Product> getProducts()
		{
			return mProducts;
		}

		public int getStock(int index)
		{
			return mStock[index];
		}

		public static int getValue(List<Product> products, int[] amounts)
		{
			int value = 0;
			for (int i = 0; i < products.Count; ++i)
			{
				value += products[i].getValue() * amounts[i];
			}
			return value;
		}

		private static int getCargoSpace(List<Product> products, IList<int> amounts)
		{
			int cargoSpace = 0;
			for (int i = 0; i < products.Count; ++i)
			{
				cargoSpace += products[i].getCargoSpace() * amounts[i];
			}
			return cargoSpace;
		}

		// The colony must give at least the value it gets, and the ship must have room for it
		public bool isTradeValid(int[] boughtAmounts, List<Product> colonyGoods, int[] soldAmounts)
		{
			int freeCargoSpace = CargoSpace - getCargoSpace(mProducts, mStock) + getCargoSpace(mProducts, boughtAmounts);
			return getValue(colonyGoods, soldAmounts) >= getValue(mProducts, boughtAmounts) && getCargoSpace(colonyGoods, soldAmounts) <= freeCargoSpace;
		}

		// Marks the colony's goods for the carriers, giving back what was marked when a unit is not
		// to be had, then hands over the bought goods
		public bool trade(int[] boughtAmounts, List<Product> colonyGoods, int[] soldAmounts)
		{
			for (int i = 0; i < colonyGoods.Count; ++i)
			{
				if (colonyGoods[i].deinstantiateInmaterial(soldAmounts[i]))
				{
					continue;
				}
				for (int j = 0; j < soldAmounts[i]; ++j)
				{
					if (!colonyGoods[i].markForTrading(mId))
					{
						for (int k = 0; k <= i; ++k)
						{
							for (int n = (k < i) ? soldAmounts[k] : j; n > 0; --n)
							{
								colonyGoods[k].unmarkForTrading(mId);
							}
						}
						return false;
					}
				}
				mPendingCargo += soldAmounts[i];
			}

			for (int i = 0; i < mProducts.Count; ++i)
			{
				if (boughtAmounts[i] > 0)
				{
					mProducts[i].instantiate(getSpawnPosition(i), boughtAmounts[i]);
					mStock[i] -= boughtAmounts[i];
				}
			}
			return true;
		}

		// A carrier brings a sold resource aboard
		public void loadTradedResource(Character carrier)
		{
			carrier.destroyResource();
			--mPendingCargo;
		}

		protected override bool canTakeOff()
		{
			return base.canTakeOff() && mPendingCargo == 0;
		}
	}
}
