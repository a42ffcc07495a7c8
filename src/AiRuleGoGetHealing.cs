/*
 * An unloaded character with suboptimal health or any active condition heads to a free component
 * found with flag 64; carrying something blocks this.
 */
namespace Planetbase
{
	public class AiRuleGoGetHealing : AiRule
	{
		public override bool update(Character character)
		{
			if (!character.isLoaded())
			{
				if (character.isStatusSuboptimal(CharacterIndicator.Health) || character.getCondition() != null)
				{
					ConstructionComponent component = ConstructionComponent.findFree(character, 64);
					if (component != null)
					{
						return goTarget(character, component);
					}
				}
			}
			return false;
		}
	}
}
