/*
 * Generates power from sunlight (flag 128), its panels turned to the sun.
 */
namespace Planetbase
{
	public class ModuleTypeSolarPanel : ModuleType
	{
		public ModuleTypeSolarPanel()
		{
			mFlags = 128 | ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 3;
			mDefaultSize = 1;
			mPowerGeneration = 10000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
