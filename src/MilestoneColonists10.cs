/*
 * Milestone: the colony has 10 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists10 : MilestoneColonists
	{
		public MilestoneColonists10() : base(10)
		{
		}
	}
}
