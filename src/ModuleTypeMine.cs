/*
 * Dug into a terrain wall (flag 2): its operators mine ore, dropped beside it. It clears the
 * ground instead of laying foundations (256) and is joined to the base by a path.
 */
namespace Planetbase
{
	public class ModuleTypeMine : ModuleType
	{
		public ModuleTypeMine()
		{
			mFlags = Construction.Flag.Mining | 256 | ModuleFlags.ExteriorOnly;
			mExterior = true;
			mMinSize = 1;
			mMaxSize = 1;
			mDefaultSize = 1;
			mMaxUsers = 2;
			mPowerGeneration = -5000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 2.0f;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
