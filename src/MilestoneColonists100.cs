/*
 * Milestone: the colony has 100 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists100 : Milestone
	{
		protected int mColonistCount = 100;

		public MilestoneColonists100()
		{
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}
	}
}
