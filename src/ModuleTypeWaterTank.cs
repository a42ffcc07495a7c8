/*
 * Stores surplus water for when extraction falls short (category WaterStorage).
 */
namespace Planetbase
{
	public class ModuleTypeWaterTank : ModuleType
	{
		public ModuleTypeWaterTank()
		{
			mFlags = ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 1;
			mWaterStorageCapacity = 100000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mMetalCost = 10;
			mBioplasticCost = 10;
		}
	}
}
