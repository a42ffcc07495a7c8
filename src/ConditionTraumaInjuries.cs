/*
 * The injuries of a mining accident: not timed and not contagious, they last until a medic heals
 * them.
 */
namespace Planetbase
{
	public class ConditionTraumaInjuries : ConditionType
	{
		public ConditionTraumaInjuries()
		{
			mMinTime = 0.0f;
			mMaxTime = 0.0f;
			mFlags = 0;
		}
	}
}
