/*
 * Stores surplus power for when generation falls short (category PowerStorage).
 */
namespace Planetbase
{
	public class ModuleTypePowerCollector : ModuleType
	{
		public ModuleTypePowerCollector()
		{
			mFlags = ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 1;
			mPowerStorageCapacity = 5000000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
