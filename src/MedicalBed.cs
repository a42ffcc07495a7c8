/*
 * A bed where the injured and the sick wait to be healed (flag Heal).
 */
namespace Planetbase
{
	public class MedicalBed : ComponentType
	{
		public MedicalBed()
		{
			mRadius = 1.0f;
			mFlags = ComponentFlags.Heal | ComponentFlags.CanBeDisabled;
			mConstructionCosts.add(ResourceTypeList.MetalInstance, 2);
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 1);
			mPowerGeneration = -1000;
			mStatusRecoveryTimes[(int)CharacterIndicator.Health] = 600.0f;
			mPrimaryStatusRecovery = CharacterIndicator.Health;
		}
	}
}
