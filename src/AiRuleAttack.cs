/*
 * On reaching the character it went after, a fighter attacks it when one of the two is hostile: a
 * combatant an intruder, an intruder a colonist.
 */
namespace Planetbase
{
	public class AiRuleAttack : AiTargetRule
	{
		public override bool update(Character character)
		{
			Character target = character.getTargetCharacter();
			if (target != null && !target.isDead() && target.hasStatusFlag(2) != character.hasStatusFlag(2))
			{
				Interaction.create<InteractionAttack>(character, target);
				return true;
			}
			return false;
		}
	}
}
