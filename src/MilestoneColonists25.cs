/*
 * Milestone: the colony has 25 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists25 : Milestone
	{
		protected int mColonistCount = 25;

		public MilestoneColonists25()
		{
			mName = StringList.get("milestone_colonists", mColonistCount.ToString());
		}
	}
}
