/*
 * Sends a fit colonist carrying a non-traded resource to a site that is waiting for that resource
 * type.
 */
using UnityEngine;

namespace Planetbase
{
	// Character looks for construction site with negative material balance.
	//
	public class AiRuleGoDeliverConstructionMaterials : AiRule
	{
		public AiRuleGoDeliverConstructionMaterials() : base() {}

		public override bool update( Character character )
		{
			if ( character.isFitForCriticalWork() )
			{
				Resource loadedResource = character.getLoadedResource();

				if ( loadedResource != null && !loadedResource.isTraded() )
				{
					Buildable buildable = Buildable.findAwaitingMaterials( character, loadedResource.getResourceType() );

					if ( buildable != null )
					{
						// Adds a random offset of up to half the site radius on x and z: with
						// radius 4, each lies in [-2, 2].
						Target target = new Target( buildable, buildable.getPosition() + MathUtil.randFlatVector( buildable.getRadius() * 0.5f ) );
						// The target radius is also half the site radius.
						target.setRadius( buildable.getRadius() * 0.5f );

						// Passes the site's build location along with the target.
						return goTarget( character, target, null, buildable.getBuildLocation() );
					}
				}
			}

			return false;
		}
	}
}
