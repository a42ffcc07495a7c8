/*
 * The door between the base and the outside: characters pass through it (flag 4, category
 * Airlock).
 */
namespace Planetbase
{
	public class ModuleTypeAirlock : ModuleType
	{
		public ModuleTypeAirlock()
		{
			mFlags = 4 | Module.FlagLight;
			mMaxUsers = 2;
			mPowerGeneration = -2000;
			mConditionDecayTime = 28800.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
