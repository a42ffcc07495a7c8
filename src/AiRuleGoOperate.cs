/*
 * Sends a character able to work to an unoperated component matching its specialization, limited
 * to high-priority components when built with HighPriorityOnly.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleGoOperate : AiRule
	{
		public AiRuleGoOperate(Priority priority)
		{
			mPriority = priority;
		}
		
		public override bool update(Character character)
		{
			if (canWork(character))
			{
				ConstructionComponent component = ConstructionComponent.findUnoperated(character, character.getSpecialization(), mPriority == Priority.HighPriorityOnly);
				if (component != null)
				{
					// With an anchor point the character stands at its position and rotation;
					// otherwise the component itself is the target.
					Transform anchorPoint = component.getAnchorPoint(-1);
					if (anchorPoint != null)
					{
						return goTarget(character, new Target(component, anchorPoint.position, anchorPoint.rotation));
					}
					else
					{
						return goTarget(character, component);
					}
				}
			}
			return false;
		}
		
		Priority mPriority;
	}
}
