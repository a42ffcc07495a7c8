/*
 * A character with both status flags 1 and 2 goes after the nearest standing colonist, stopping
 * within an 8-unit radius.
 */
namespace Planetbase
{
	public class AiRuleGoAttackColonist : AiRule
	{
		public override bool update(Character character)
		{
			if (character.hasStatusFlag(1) && character.hasStatusFlag(2))
			{
				Colonist colonist = Colonist.findNearestStanding(character);
				if (colonist != null)
				{
					Target target = new Target(colonist);
					target.setRadius(8.0f);
					return goTarget(character, target);
				}
			}
			return false;
		}
	}
}
