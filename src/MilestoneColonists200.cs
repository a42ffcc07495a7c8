/*
 * Milestone: the colony has 200 colonists.
 */
namespace Planetbase
{
	public class MilestoneColonists200 : MilestoneColonists
	{
		public MilestoneColonists200() : base(200)
		{
		}
	}
}
