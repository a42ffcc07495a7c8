/*
 * Starts a restore interaction at an operational target component that recovers condition, for an
 * empty-handed character whose condition is below optimal; the same component interaction used for
 * sleeping and drinking does the work.
 */
namespace Planetbase
{
	public class AiRuleSelfRestore : AiTargetRule
	{
		public AiRuleSelfRestore()
		{
		}

		public override bool update( Character character )
		{
			if( ! character.isLoaded() )
			{
				ConstructionComponent constructionComponent = character.getTargetComponent();
				if( constructionComponent != null  && character.isStatusSuboptimal( CharacterIndicator.Condition ) && constructionComponent.isOperational() && constructionComponent.getComponentType().getStatusRecoveryTime( CharacterIndicator.Condition ) > 0.0f )
				{
					Interaction.create< InteractionComponentRestore >( character, constructionComponent );
					return true;
				}
			}

			return false;
		}
	}
}
