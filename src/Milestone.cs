/*
 * A colony achievement; each planet records the milestones reached on it (Profile), and reaching
 * milestones unlocks the harder planets. One instance per kind lives in MilestoneList.
 */
namespace Planetbase
{
	public abstract class Milestone
	{
		protected string mName;

		public string getName()
		{
			return mName;
		}

		// Whether the current colony has reached it.
		public abstract bool isAchieved();
	}
}
