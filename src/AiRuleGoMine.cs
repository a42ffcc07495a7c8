/*
 * Sends a working character with flag 1 and mine priority to a mine while going outside is
 * allowed, walking straight there when already outside and otherwise through the best airlock.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleGoMine : AiRule
	{
		public AiRuleGoMine(Priority priority)
		{
			mPriority = priority;
		}
		
		public override bool update(Character character)
		{
			if (character.hasFlag(1) && 
				canWork(character) && 
				hasMinePriority(character) && 
				Singleton<SecurityManager>.getInstance().isGoingOutsideAllowed())
			{
				bool highPriorityOnly = mPriority == Priority.HighPriorityOnly;
				// EmptyOnly passes 0 as the user limit; other priorities pass the mine type's
				// maximum users minus one.
				int maxUsers = mPriority != Priority.EmptyOnly ? TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeMine>().getMaxUsers() - 1 : 0;
				Module mine = Module.findMine(character, highPriorityOnly, maxUsers);
				if (mine != null)
				{
					if (character.getLocation() == Location.Exterior)
					{
						character.startWalking(mine);
						return true;
					}
					else
					{
						return goToBestAirlock(character, mine);
					}
				}
			}
			return false;
		}
		
		Priority mPriority;
	}
}
