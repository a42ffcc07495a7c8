/*
 * Starts healing or repairing the target character when it needs restoring and its restorer
 * specialization matches this character's.
 */
namespace Planetbase
{
	public class AiRuleRestore : AiTargetRule
	{
		public AiRuleRestore()
		{
		}

		public override bool update( Character character )
		{
			Character targetCharacter = character.getTargetCharacter();
			if( targetCharacter != null && targetCharacter.needsRestoring() && targetCharacter.getRestorerSpecialization() == character.getSpecialization() )
			{
				Interaction.create< InteractionRestore >( character, targetCharacter );
				return true;
			}

			return false;
		}
	}
}
