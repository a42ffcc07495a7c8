/*
 * Milestone: the colony has 200 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists200 : Milestone
	{
		protected int mColonistCount = 200;

		public MilestoneColonists200()
		{
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}
	}
}
