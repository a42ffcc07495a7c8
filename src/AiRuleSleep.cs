/*
 * Starts a restore interaction at a built target component that recovers sleep, and only while the
 * character's sleep is below optimal.
 */
namespace Planetbase
{
	public class AiRuleSleep : AiTargetRule
	{
		public AiRuleSleep()
		{
		}

		public override bool update( Character character )
		{
			ConstructionComponent constructionComponent = character.getTargetComponent();
			if( constructionComponent != null && constructionComponent.isBuilt() && character.isStatusSuboptimal( CharacterIndicator.Sleep ) && constructionComponent.getComponentType().getStatusRecoveryTime( CharacterIndicator.Sleep ) > 0.0f )
			{
				Interaction.create< InteractionComponentRestore >( character, constructionComponent );
				return true;
			}

			return false;
		}
	}
}
