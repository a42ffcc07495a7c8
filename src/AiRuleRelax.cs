/*
 * Starts a restore interaction at a built target component that recovers morale, and only while
 * the character's morale is below optimal.
 */
namespace Planetbase
{
	public class AiRuleRelax : AiTargetRule
	{
		public AiRuleRelax()
		{
		}

		public override bool update( Character character )
		{
			ConstructionComponent constructionComponent = character.getTargetComponent();
			if( constructionComponent != null && constructionComponent.isBuilt() && character.isStatusSuboptimal( CharacterIndicator.Morale ) && constructionComponent.getComponentType().getStatusRecoveryTime( CharacterIndicator.Morale ) > 0.0f )
			{
				Interaction.create< InteractionComponentRestore >( character, constructionComponent );
				return true;
			}

			return false;
		}
	}
}
