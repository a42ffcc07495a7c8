/*
 * Generates power from the wind (flag 64): its nacelle turns to the wind and its blades spin while
 * it generates (65536); its height is taken from its radius (16).
 */
namespace Planetbase
{
	public class ModuleTypeWindTurbine : ModuleType
	{
		public ModuleTypeWindTurbine()
		{
			mFlags = 16 | 64 | 65536 | ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 2;
			mPowerGeneration = 10000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 2.0f;
			mMetalCost = 15;
			mBioplasticCost = 5;
		}
	}
}
