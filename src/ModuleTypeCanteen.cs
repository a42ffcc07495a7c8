/*
 * Where colonists eat and drink: takes meal makers, tables, water dispensers and couches.
 */
using System;

namespace Planetbase
{
	public class ModuleTypeCanteen : ModuleType
	{
		public ModuleTypeCanteen()
		{
			mFlags = 2048 | Module.FlagLight;
			mLayoutType = LayoutType.Cross;
			mMinSize = 1;
			mMaxSize = 4;
			mDefaultSize = 2;
			mPowerGeneration = -2000;
			mConditionDecayTime = 28800.0f;
			mComponentTypeClasses = new Type[] { typeof(MealMaker), typeof(Table), typeof(WaterDispenser), typeof(Couch) };
			mPrestige = 2;
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
