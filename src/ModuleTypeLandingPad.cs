/*
 * Where colonist, merchant and visitor ships land; its edge lights blink while a ship targets it
 * (4096). Joined to the base by a path.
 */
namespace Planetbase
{
	public class ModuleTypeLandingPad : ModuleType
	{
		public ModuleTypeLandingPad()
		{
			mFlags = 4096 | ModuleFlags.ExteriorOnly;
			mExterior = true;
			mMinSize = 3;
			mMaxSize = 3;
			mDefaultSize = 3;
			mPowerGeneration = -5000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 8.0f;
			mPrestige = 2;
			mMetalCost = 4;
			mBioplasticCost = 4;
		}
	}
}
