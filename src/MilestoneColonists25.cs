/*
 * Milestone: the colony has 25 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists25 : MilestoneColonists
	{
		public MilestoneColonists25() : base(25)
		{
		}
	}
}
