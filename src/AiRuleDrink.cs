/*
 * Starts a restore interaction at a target component that recovers hydration while hydration is
 * below optimal; the component must be operational, not just built.
 */
namespace Planetbase
{
	public class AiRuleDrink : AiTargetRule
	{
		public AiRuleDrink()
		{
		}

		public override bool update( Character character )
		{
			ConstructionComponent constructionComponent = character.getTargetComponent();
			if( constructionComponent != null && constructionComponent.isOperational() && character.isStatusSuboptimal( CharacterIndicator.Hydration ) && constructionComponent.getComponentType().getStatusRecoveryTime( CharacterIndicator.Hydration ) > 0.0f )
			{
				Interaction.create< InteractionComponentRestore >( character, constructionComponent );
				return true;
			}

			return false;
		}
	}
}
