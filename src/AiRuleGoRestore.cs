/*
 * Sends a fit character with flag 4 to a restorable character, empty-handed when no resource is
 * needed or carrying the matching non-traded resource.
 */
namespace Planetbase
{
	public class AiRuleGoRestore : AiRule
	{
		public override bool update(Character character)
		{
			if (character.isFitForWork() && character.hasFlag(4))
			{
				Character other = Character.findRestoreable(character);
				if (other != null)
				{
					Resource resource = character.getLoadedResource();
					ResourceType resourceType = other.getRestoringResource();
					// A mismatched or traded load, or empty hands when a resource is needed, leads
					// to false.
					if (resource == null && resourceType == null)
					{
						return goTarget(character, other);
					}
					else if (resourceType != null && resource != null && !resource.isTraded() && resource.getResourceType() == resourceType)
					{
						return goTarget(character, other);
					}
				}
			}
			return false;
		}
	}
}
