/*
 * Takes processors, which turn ore into metal, and the station where bots repair themselves.
 */
using System;

namespace Planetbase
{
	public class ModuleTypeProcessingPlant : ModuleType
	{
		public ModuleTypeProcessingPlant()
		{
			mFlags = 2048 | Module.FlagLight;
			mLayoutType = LayoutType.Circular;
			mMinSize = 1;
			mMaxSize = 3;
			mDefaultSize = 1;
			mPowerGeneration = -2000;
			mConditionDecayTime = 28800.0f;
			mComponentTypeClasses = new Type[] { typeof(Processor), typeof(BotRepairStation) };
			mMetalCost = 1;
			mBioplasticCost = 1;
		}
	}
}
