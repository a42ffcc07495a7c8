/*
 * Listens for transmissions: its radio interception chance lets visitor events be heard earlier.
 * Its height is taken from its radius (16).
 */
namespace Planetbase
{
	public class ModuleTypeRadioAntenna : ModuleType
	{
		public ModuleTypeRadioAntenna()
		{
			mFlags = 16 | ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 2;
			mPowerGeneration = -3000;
			mRadioInterceptionChance = 0.25f;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 2.0f;
			mPrestige = 1;
			mMetalCost = 8;
			mBioplasticCost = 6;
		}
	}
}
