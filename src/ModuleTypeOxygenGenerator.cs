/*
 * Makes the base's air: generates oxygen from power and water.
 */
namespace Planetbase
{
	public class ModuleTypeOxygenGenerator : ModuleType
	{
		public ModuleTypeOxygenGenerator()
		{
			mFlags = Module.FlagLight;
			mLayoutType = LayoutType.Circular;
			mMaxSize = 2;
			mPowerGeneration = -5000;
			mWaterGeneration = -5000;
			mOxygenGeneration = 20;
			mConditionDecayTime = 28800.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
