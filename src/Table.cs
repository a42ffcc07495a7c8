/*
 * A table where up to four colonists eat meals.
 */
namespace Planetbase
{
	public class Table : ComponentType
	{
		public Table()
		{
			mRadius = 1.25f;
			mFlags = ComponentFlags.GenerateAnchor;
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
			mConsumedResource = ResourceTypeList.MealInstance;
			mMaxUsers = 4;
			mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = 300.0f;
		}
	}
}
