/*
 * A wall-mounted dispenser where colonists drink, fed by the water grid; engineers maintain it.
 */
namespace Planetbase
{
	public class WaterDispenser : ComponentType
	{
		public WaterDispenser()
		{
			mRadius = 0.5f;
			mWallSeparation = 0.25f;
			mFlags = ComponentFlags.CanBeDisabled | 256;
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 1);
			mPowerGeneration = -500;
			mWaterGeneration = -1000;
			mOperatorSpecialization = TypeList<Specialization, SpecializationList>.find<Engineer>();
			mConditionDecayTime = 1800.0f;
			mRepairTime = 20.0f;
			mStatusRecoveryTimes[(int)CharacterIndicator.Hydration] = 10.0f;
			mPrimaryStatusRecovery = CharacterIndicator.Hydration;
			mUsageCooldown = 30.0f;
		}
	}
}
