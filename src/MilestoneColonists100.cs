/*
 * Milestone: the colony has 100 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists100 : MilestoneColonists
	{
		public MilestoneColonists100() : base(100)
		{
		}
	}
}
