/*
 * A station where bots repair themselves (flag 4), restoring their condition.
 */
namespace Planetbase
{
	public class BotRepairStation : ComponentType
	{
		public BotRepairStation()
		{
			mRadius = 1.0f;
			mFlags = 4 | ComponentFlags.CanBeDisabled | 16777216;
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 3);
			mPowerGeneration = -2000;
			mStatusRecoveryTimes[(int)CharacterIndicator.Condition] = 60.0f;
			mPrimaryStatusRecovery = CharacterIndicator.Condition;
		}
	}
}
