/*
 * Puts down a carried resource that is indoors, preferring an operational storage module as the
 * target and otherwise a built component whose type stores that resource type.
 */
using System;

namespace Planetbase
{
	public class AiRuleStoreResource : AiTargetRule
	{
		public AiRuleStoreResource()
		{
		}

		public override bool update( Character character )
		{
			Resource resource = character.getLoadedResource();
			if( resource != null && resource.getLocation() == Location.Interior )
			{
				Module module = character.getTargetConstruction() as Module;
				if( module != null && module.isOperational() && module.hasFlag( Module.Flag.Storage ) )
				{
					// Resource is placed inside storage module.
					character.storeResource( module );
					character.setIdle();
					return true;
				}
				else
				{
					// Reached only when the target is not a usable storage module. Here the
					// resource goes in as Stored, where the construction embedding rule uses Busy,
					// and a component with no stored list never accepts it.
					ConstructionComponent constructionComponent = character.getTargetComponent();
					if( constructionComponent != null && constructionComponent.isBuilt() && constructionComponent.getComponentType().getStoredResources() != null && constructionComponent.getComponentType().getStoredResources().Contains( resource.getResourceType() ) )
					{
						// Resource is embedded in construction component.
						character.embedResource( constructionComponent, Resource.State.Stored );
						character.setIdle();
						return true;
					}
				}
			}

			return false;
		}
	}
}
