/*
 * Once a character carries a non-traded resource that restores a suboptimal indicator, chooses
 * where to consume it: at a survivable component indoors, on the floor when the resource has flag
 * 16, or via the nearest airlock when outside.
 */
namespace Planetbase
{
	public class AiRuleGoConsumeResource : AiRule
	{
		public override bool update(Character character)
		{
			Resource resource = character.getLoadedResource();
			if (resource != null && !resource.isTraded())
			{
				CharacterIndicator indicator = resource.getResourceType().getStatusRecovery();
				// Count serves as the no-recovery value, so such resources are never consumed
				// here.
				if (indicator != CharacterIndicator.Count && character.isStatusSuboptimal(indicator))
				{
					if (character.getLocation() == Location.Interior)
					{
						ConstructionComponent component = ConstructionComponent.findPlaceToConsume(character, resource.getResourceType());
						if (component != null && component.isSurvivable(character))
						{
							return goTarget(character, component);
						}
						else if (resource.hasFlag(16))
						{
							Character closestCharacter = Character.findNearestCharacter(character);
							Resource closestResource = Resource.findNearest(character.getPosition(), resource);

							// Comparing squared distances against 4 means anyone, or the nearest
							// resource found from here, within 2 units counts as crowding.
							if (closestCharacter != null && (closestCharacter.getPosition() - character.getPosition()).sqrMagnitude < 4.0f ||
								closestResource != null && (closestResource.getPosition() - character.getPosition()).sqrMagnitude < 4.0f)
							{
								// Walk aside before eating to make some space for others
								Target target = new Target(NavigationGraph.getInterior().findNearestNode(character.getPosition() + character.getDirection() * 10.0f).getPosition(), Location.Interior);
								// The walk heads for the interior node nearest a point 10 units
								// ahead along the character's facing.
								character.startWalking(target);
							}
							else
							{
								// Eat right where you are
								Interaction.create<InteractionConsumeResourceFloor>(character, resource);
							}

							// Both branches report true, so stepping aside counts as this update's
							// action; a later pass through this rule may then find room and eat.
							return true;
						}
					}
					else	// In exterior
					{
						// Head to the nearest airlock
						return goToNearestAirlock(character);
					}
				}
			}
			
			return false;
		}
	}
}
