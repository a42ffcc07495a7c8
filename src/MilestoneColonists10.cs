/*
 * Milestone: the colony has 10 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists10 : Milestone
	{
		protected int mColonistCount = 10;

		public MilestoneColonists10()
		{
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}
	}
}
