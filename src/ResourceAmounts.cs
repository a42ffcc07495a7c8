/*
 * A bill of resources (costs, pending deliveries, starting goods, recycle yields, stock): one
 * amount per resource type, in the order the types were first added. Removing down to zero drops
 * the type, so a bill whose every unit was delivered is empty. Saved as one node per type.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	/// <summary>
	/// Each resource type has at most one entry because every add merges into an existing one, and
	/// new types are appended, so the order of first adding is kept.
	/// </summary>
	public class ResourceAmounts : IEnumerable<ResourceAmount>
	{
		/// <summary>
		/// The name is copied by clone but is not written by serialize.
		/// </summary>
		private string mName;
		private List<ResourceAmount> mAmounts = new List<ResourceAmount>();

		public ResourceAmounts()
		{
		}

		public ResourceAmounts(string name)
		{
			mName = name;
		}

		public void setName(string name)
		{
			mName = name;
		}

		/// <summary>
		/// The lookup is a linear search that compares types by reference.
		/// </summary>
		private ResourceAmount find(ResourceType resourceType)
		{
			foreach (ResourceAmount amount in mAmounts)
			{
				if (amount.getResourceType() == resourceType)
				{
					return amount;
				}
			}
			return null;
		}

		/// <summary>
		/// Adding to a type already present changes its entry in place. For example, add(Metal, 2)
		/// followed by add(Metal, 3) leaves a single entry of 5.
		/// </summary>
		public void add(ResourceType resourceType, int amount)
		{
			ResourceAmount resourceAmount = find(resourceType);
			if (resourceAmount != null)
			{
				resourceAmount.setAmount(resourceAmount.getAmount() + amount);
			}
			else
			{
				mAmounts.Add(new ResourceAmount(resourceType, amount));
			}
		}

		public void add(ResourceAmount resourceAmount)
		{
			add(resourceAmount.getResourceType(), resourceAmount.getAmount());
		}

		/// <summary>
		/// A null bill adds nothing.
		/// </summary>
		public void add(ResourceAmounts resourceAmounts)
		{
			if (resourceAmounts != null)
			{
				foreach (ResourceAmount resourceAmount in resourceAmounts)
				{
					add(resourceAmount);
				}
			}
		}

		/// <summary>
		/// Removing an absent type does nothing. An amount that falls to zero or below drops its
		/// entry. For example, removing 5 from 3 leaves no entry, so getAmount returns 0, not -2.
		/// </summary>
		public void remove(ResourceType resourceType, int amount)
		{
			ResourceAmount resourceAmount = find(resourceType);
			if (resourceAmount != null)
			{
				resourceAmount.setAmount(resourceAmount.getAmount() - amount);
				if (resourceAmount.getAmount() <= 0)
				{
					mAmounts.Remove(resourceAmount);
				}
			}
		}

		/// <summary>
		/// The copy is filled through add, so it gets new entry objects; changing the copy's
		/// amounts leaves this bill unchanged.
		/// </summary>
		public ResourceAmounts clone()
		{
			ResourceAmounts copy = new ResourceAmounts(mName);
			copy.add(this);
			return copy;
		}

		public bool containsResourceType(ResourceType resourceType)
		{
			return find(resourceType) != null;
		}

		public int getAmount(ResourceType resourceType)
		{
			ResourceAmount resourceAmount = find(resourceType);
			return resourceAmount != null ? resourceAmount.getAmount() : 0;
		}

		/// <summary>
		/// The total sums over all types; for example, 2 Metal and 3 Bioplastic give 5.
		/// </summary>
		public int getTotalAmount()
		{
			int total = 0;
			foreach (ResourceAmount resourceAmount in mAmounts)
			{
				total += resourceAmount.getAmount();
			}
			return total;
		}

		public bool isEmpty()
		{
			return mAmounts.Count == 0;
		}

		public int getCount()
		{
			return mAmounts.Count;
		}

		/// <summary>
		/// Indices follow the order of first adding, and removing a type shifts the later indices
		/// down.
		/// </summary>
		public ResourceAmount get(int index)
		{
			return mAmounts[index];
		}

		/// <summary>
		/// The enumerator runs over the live list, so adding or removing types while enumerating
		/// makes List&lt;T&gt; throw.
		/// </summary>
		public IEnumerator<ResourceAmount> GetEnumerator()
		{
			return mAmounts.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			foreach (ResourceAmount resourceAmount in mAmounts)
			{
				XmlNode amountNode = Serialization.createNode(node, "resource-amount");
				// The type is saved by its class name, which deserialize looks up again in the
				// resource type list.
				Serialization.serializeString(amountNode, "resource-type", resourceAmount.getResourceType().GetType().Name);
				Serialization.serializeInt(amountNode, "amount", resourceAmount.getAmount());
			}
		}

		/// <summary>
		/// Every child node is read as an amount, and the amounts are merged into whatever the bill
		/// already holds rather than replacing it.
		/// </summary>
		public void deserialize(XmlNode node)
		{
			foreach (XmlNode amountNode in node.ChildNodes)
			{
				ResourceType resourceType = TypeList<ResourceType, ResourceTypeList>.find(Serialization.deserializeString(amountNode["resource-type"]));
				add(resourceType, Serialization.deserializeInt(amountNode["amount"]));
			}
		}
	}
}
