/*
 * An unloaded character with a suboptimal Condition indicator walks to a free component found with
 * flag 4; otherwise the rule returns false.
 */
namespace Planetbase
{
	public class AiRuleGoSelfRepair : AiRule
	{
		public override bool update(Character character)
		{
			if (!character.isLoaded() && character.isStatusSuboptimal(CharacterIndicator.Condition))
			{
				ConstructionComponent component = ConstructionComponent.findFree(character, 4);
				if (component != null)
				{
					return goTarget(character, component);
				}
			}
			return false;
		}
	}
}
