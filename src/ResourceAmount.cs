/*
 * An amount of one resource type: one line of a bill of resources.
 */
namespace Planetbase
{
	public class ResourceAmount
	{
		private ResourceType mResourceType;
		private int mAmount;

		public ResourceAmount(ResourceType resourceType, int amount)
		{
			mResourceType = resourceType;
			mAmount = amount;
		}

		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public int getAmount()
		{
			return mAmount;
		}

		public void setAmount(int amount)
		{
			mAmount = amount;
		}
	}
}
