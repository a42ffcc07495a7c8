/*
 * Puts the carried, untraded resource into a built target component that lists its type among the
 * needed resources and has space, marking it Busy.
 */
using System;
using System.Collections.Generic;

namespace Planetbase
{
	public class AiRuleEmbedResource : AiTargetRule
	{
		public AiRuleEmbedResource()
		{
		}

		public override bool update( Character character )
		{
			Resource resource = character.getLoadedResource();
			if( resource != null && ! resource.isTraded() )
			{
				ConstructionComponent constructionComponent = character.getTargetComponent();
				if( constructionComponent != null && constructionComponent.isBuilt() )
				{
					List< ResourceType > neededResources = constructionComponent.getNeededResources();
					// A null needed list means the component wants nothing, so nothing is
					// embedded.
					if( neededResources != null && constructionComponent.getNeededResources().Contains( resource.getResourceType() ) && constructionComponent.isSpaceAvailable() )
					{
						character.embedResource( constructionComponent, Resource.State.Busy );
						return true;
					}
				}
			}

			return false;
		}
	}
}
