/*
 * Milestone: the colony has 50 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists50 : MilestoneColonists
	{
		public MilestoneColonists50() : base(50)
		{
		}
	}
}
