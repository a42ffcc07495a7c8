/*
 * Starts operating the target component when the character is empty-handed and fit, the component
 * is operational, its operator specialization matches the character's, and no interaction is
 * already on it.
 */
namespace Planetbase
{
	public class AiRuleOperate : AiTargetRule
	{
		public AiRuleOperate()
		{
		}

		public override bool update( Character character )
		{
			if( ! character.isLoaded() && character.isFitForWork() )
			{
				ConstructionComponent constructionComponent = character.getTargetComponent();
				if( constructionComponent != null && constructionComponent.isOperational() && constructionComponent.getComponentType().getOperatorSpecialization() == character.getSpecialization() && ! constructionComponent.anyInteractions() )
				{
					Interaction.create< InteractionOperate >( character, constructionComponent );
					return true;
				}
			}
			return false;
		}
	}
}
