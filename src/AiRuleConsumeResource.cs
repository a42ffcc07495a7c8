/*
 * Starts a consume interaction when the carried resource recovers some status and the target
 * component consumes that resource type. The status must also be below optimal and the component
 * must have a free user slot.
 */
using System;

namespace Planetbase
{
	public class AiRuleConsumeResource : AiTargetRule
	{
		public AiRuleConsumeResource()
		{
		}

		public override bool update( Character character )
		{
			Resource resource = character.getLoadedResource();
			if( resource != null )
			{
				CharacterIndicator indicator = resource.getResourceType().getStatusRecovery();
				// Count means the resource recovers no status, so it is never consumed here.
				if( indicator != CharacterIndicator.Count )
				{
					ConstructionComponent constructionComponent = character.getTargetComponent();
					if( constructionComponent != null && constructionComponent.getComponentType().getConsumedResource() == resource.getResourceType() && character.isStatusSuboptimal( indicator ) && constructionComponent.getInteractionCount() < constructionComponent.getMaxUsers() )
					{
						Interaction.create< InteractionConsumeResource >( character, constructionComponent );
						return true;
					}
				}
			}

			return false;
		}
	}
}
