/*
 * An unloaded character with suboptimal health or any active condition heads to a free component
 * flagged Healing; carrying something blocks this.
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
					ConstructionComponent component = ConstructionComponent.findFree(character, ConstructionComponent.Flag.Healing);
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
