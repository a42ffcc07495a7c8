/*
 * Milestone: the colony has 50 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists50 : Milestone
	{
		protected int mColonistCount = 50;

		public MilestoneColonists50()
		{
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}
	}
}
