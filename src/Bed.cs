/*
 * A personal bed: a colonist who owns it sleeps in it, even while the module has no power.
 */
namespace Planetbase
{
	public class Bed : ComponentType
	{
		public Bed()
		{
			mRadius = 1.0f;
			mFlags = ComponentFlags.Owner | ComponentFlags.AllowDisabled | 524288;
			mConstructionCosts.add(ResourceTypeList.BioplasticInstance, 2);
			mPowerGeneration = -500;
			mStatusRecoveryTimes[(int)CharacterIndicator.Sleep] = 120.0f;
			mStatusRecoveryTimes[(int)CharacterIndicator.Comfort] = 240.0f;
			mPrimaryStatusRecovery = CharacterIndicator.Sleep;
		}
	}
}
