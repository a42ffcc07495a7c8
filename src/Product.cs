/*
 * Base of the goods a merchant trades: a resource, a bot or a tech. Each puts the bought goods
 * into the world, describes itself for the trade window and saves its class name as its type.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class Product
	{
		public abstract void instantiate(Vector3 position, int amount);

		// Only immaterial goods can be taken back out of the colony's pool
		public virtual bool deinstantiateInmaterial(int amount)
		{
			return false;
		}

		public abstract Texture2D getIcon();
		public abstract string getName();
		public abstract int getValue();
		public abstract MerchantCategory getMerchantCategory();
		public abstract void serialize(XmlNode parent, string name);
		public abstract void deserialize(XmlNode node);
		public abstract string getId();

		// Goods that do not exist as world objects need nothing marked
		public virtual bool markForTrading(int traderId)
		{
			return true;
		}

		public virtual void unmarkForTrading(int traderId)
		{
			// Nothing was marked (see markForTrading), so there is nothing to undo
		}

		// Goods that are not carried take no cargo space
		public virtual int getCargoSpace()
		{
			return 0;
		}
	}
}
