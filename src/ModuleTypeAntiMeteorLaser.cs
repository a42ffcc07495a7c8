/*
 * Shoots down meteors (2097152): aims its turret, fires while charged, then recharges.
 */
namespace Planetbase
{
	public class ModuleTypeAntiMeteorLaser : ModuleType
	{
		public ModuleTypeAntiMeteorLaser()
		{
			mFlags = 2097152 | ModuleFlags.ModuleCable;
			mExterior = true;
			mPowerGeneration = -5000;
			mConditionDecayTime = 28800.0f;
			mExteriorNavRadius = 3.0f;
			mPrestige = 1;
			mMetalCost = 30;
			mBioplasticCost = 15;
		}
	}
}
