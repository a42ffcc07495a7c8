/*
 * Base of the condition kinds (injuries, diseases): the range a condition's random duration is drawn
 * from (both 0: it lasts until cured) and its flags. Saved by class name.
 */
namespace Planetbase
{
	public abstract class ConditionType
	{
		protected float mMinTime;
		protected float mMaxTime;
		protected int mFlags;

		public float getMinTime()
		{
			return mMinTime;
		}

		public float getMaxTime()
		{
			return mMaxTime;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}
	}
}
