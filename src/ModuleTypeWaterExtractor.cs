/*
 * Pumps water from the ground for the grid, using power.
 */
namespace Planetbase
{
	public class ModuleTypeWaterExtractor : ModuleType
	{
		public ModuleTypeWaterExtractor()
		{
			mFlags = ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 2;
			mPowerGeneration = -5000;
			mWaterGeneration = 10000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
