/*
 * Registers one instance of each milestone, five per planet: planets unlock at 5 and 10 milestones
 * reached in total.
 */
namespace Planetbase
{
	public class MilestoneList : TypeList<Milestone, MilestoneList>
	{
		public MilestoneList()
		{
			add(new MilestoneColonists10());
			add(new MilestoneColonists25());
			add(new MilestoneColonists50());
			add(new MilestoneColonists100());
			add(new MilestoneColonists200());
		}
	}
}
