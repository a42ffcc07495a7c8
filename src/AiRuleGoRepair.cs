/*
 * Sends a fit character with build priority to repair a buildable, taking position and radius from
 * a construction and moving only once the load matches what the repair needs. Returns false when
 * no buildable is found or the load is wrong.
 */
using UnityEngine;

namespace Planetbase
{
	public class AiRuleGoRepair : AiRule
	{
		public override bool update(Character character)
		{
			if (character.isFitForWork() && hasBuildPriority(character))
			{
				Buildable buildable = findBuildableToRepair(character);
				if (buildable != null)
				{
					Target target = new Target(buildable);
					
					Construction construction = buildable as Construction;
					if (construction != null)
					{
						// Flag 1 is set only when both the construction and the character are in
						// the interior.
						if (construction.getLocation() == Location.Interior && character.getLocation() == Location.Interior)
						{
							target.setFlag(1);
						}
						
						target.setRadius(construction.getRepairRadius());
						target.setPosition(construction.getFloorPosition());
					}
					
					ResourceType repairResourceType = buildable.getRepairResource();
					// The character goes empty-handed when no repair resource is needed, or when
					// it carries the required type, looked up by class name; any other load
					// returns false.
					if (repairResourceType == null && !character.isLoaded() ||
						repairResourceType != null && character.isCarrying(TypeList<ResourceType, ResourceTypeList>.find(repairResourceType.GetType().Name)))
					{
						ConstructionComponent component = buildable as ConstructionComponent;
						if (component != null)
						{
							// A component with an anchor point is approached at that point's
							// position and rotation, replacing the target built above.
							Transform anchorPoint = component.getAnchorPoint(-1);
							if (anchorPoint != null)
							{
								return goTarget(character, new Target(component, anchorPoint.position, anchorPoint.rotation));
							}
						}

						return goTarget(character, target);
					}
				}
			}
			
			return false;
		}
	}
}
