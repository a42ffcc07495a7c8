/*
 * A couch where colonists relax, restoring morale (flag Recreation).
 */
namespace Planetbase
{
	public class Couch : ComponentType
	{
		public Couch()
		{
			mRadius = 1.0f;
			mFlags = ComponentFlags.Recreation;
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 2);
			mMaxUsers = 2;
			mStatusRecoveryTimes[(int)CharacterIndicator.Morale] = 60.0f;
			mPrimaryStatusRecovery = CharacterIndicator.Morale;
			mUsageCooldown = 120.0f;
		}
	}
}
