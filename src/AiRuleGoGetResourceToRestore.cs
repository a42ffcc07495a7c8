/*
 * A fit character with flag 4 finds a character to restore and, if that one needs a resource and
 * this character carries nothing, fetches the resource for it.
 */
namespace Planetbase
{
	public class AiRuleGoGetResourceToRestore : AiRule
	{
		public override bool update(Character character)
		{
			if (character.isFitForWork() && character.hasFlag(4))
			{
				Character other = Character.findRestoreable(character);
				if (other != null)
				{
					ResourceType resourceType = other.getRestoringResource();
					if (resourceType != null && !character.isLoaded())
					{
						return goGetResource(character, resourceType, other);
					}
				}
			}
			return false;
		}
	}
}
