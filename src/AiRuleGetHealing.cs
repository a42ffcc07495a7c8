/*
 * Sends an empty-handed character with below-optimal health or any condition to wait at an
 * operational target component flagged Healing.
 */
namespace Planetbase
{
	public class AiRuleGetHealing : AiTargetRule
	{
		public AiRuleGetHealing()
		{
		}

		public override bool update( Character character )
		{
			if( ! character.isLoaded() &&
				( character.isStatusSuboptimal( CharacterIndicator.Health ) || character.getCondition() != null ) )
			{
				ConstructionComponent constructionComponent = character.getTargetComponent();
				if( constructionComponent != null && constructionComponent.isOperational() && constructionComponent.hasFlag( ConstructionComponent.Flag.Healing ) )
				{
					Interaction.create<InteractionWaitForHealing>( character, constructionComponent );
					return true;
				}
			}

			return false;
		}
	}
}
