/*
 * Holds resources stacked in storage slots on its floor (flag 8, category Storage).
 */
namespace Planetbase
{
	public class ModuleTypeStorage : ModuleType
	{
		public ModuleTypeStorage()
		{
			mFlags = Construction.Flag.Storage | Module.FlagLight;
			mLayoutType = LayoutType.Circular;
			mMinSize = 1;
			mMaxSize = 4;
			mDefaultSize = 2;
			mPowerGeneration = -1000;
			mConditionDecayTime = 28800.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
