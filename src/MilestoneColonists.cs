/*
 * Milestone: the colony has a number of living colonists.
 */
namespace Planetbase
{
	public abstract class MilestoneColonists : Milestone
	{
		protected int mColonistCount;

		protected MilestoneColonists(int colonistCount)
		{
			mColonistCount = colonistCount;
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}

		public override bool isAchieved()
		{
			return Singleton<Colony>.getInstance().getColonistCount() >= mColonistCount;
		}
	}
}
