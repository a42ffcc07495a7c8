/*
 * Grows vegetables and medicinal plants on pads laid on a square grid (8192); its plants add
 * oxygen.
 */
using System;

namespace Planetbase
{
	public class ModuleTypeBiodome : ModuleType
	{
		public ModuleTypeBiodome()
		{
			mFlags = 8192 | Module.FlagLight;
			mLayoutType = LayoutType.Cross;
			mMinSize = 2;
			mMaxSize = 4;
			mDefaultSize = 3;
			mPowerGeneration = -2000;
			mWaterGeneration = -2000;
			mOxygenGeneration = 5;
			mConditionDecayTime = 28800.0f;
			mComponentTypeClasses = new Type[] { typeof(VegetablePad), typeof(MedicinalPad) };
			mPrestige = 3;
			mMetalCost = 15;
			mBioplasticCost = 20;
		}
	}
}
