/*
 * Where colonists sleep and rest: takes beds and couches. A dead end, with one interior link only
 * (1024).
 */
using System;

namespace Planetbase
{
	public class ModuleTypeCabin : ModuleType
	{
		public ModuleTypeCabin()
		{
			mFlags = ModuleFlags.SingleExit | 2048 | Module.FlagLight;
			mLayoutType = LayoutType.Circular;
			mMaxSize = 3;
			mDefaultSize = 1;
			mPowerGeneration = -1000;
			mConditionDecayTime = 28800.0f;
			mComponentTypeClasses = new Type[] { typeof(Bed), typeof(Couch) };
			mPrestige = 1;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
