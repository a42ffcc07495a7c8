/*
 * Watches the sky: its disaster interception chance warns of storms, flares and meteors earlier.
 * Its dome spins while it works (524288).
 */
namespace Planetbase
{
	public class ModuleTypeTelescope : ModuleType
	{
		public ModuleTypeTelescope()
		{
			mFlags = 524288 | ModuleFlags.ModuleCable;
			mExterior = true;
			mMaxSize = 2;
			mPowerGeneration = -3000;
			mDisasterInterceptionChance = 0.25f;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mPrestige = 1;
			mMetalCost = 20;
			mBioplasticCost = 10;
		}
	}
}
