/*
 * Where the injured and sick are healed: takes medical beds.
 */
using System;

namespace Planetbase
{
	public class ModuleTypeSickBay : ModuleType
	{
		public ModuleTypeSickBay()
		{
			mFlags = 2048 | Module.FlagLight;
			mLayoutType = LayoutType.Circular;
			mMaxSize = 2;
			mDefaultSize = 1;
			mPowerGeneration = -2000;
			mConditionDecayTime = 28800.0f;
			mComponentTypeClasses = new Type[] { typeof(MedicalBed) };
			mPrestige = 2;
			mMetalCost = 2;
			mBioplasticCost = 2;
		}
	}
}
