/*
 * Sends a fit colonist who is carrying a non-traded resource to a processing machine that accepts
 * that resource type.
 */
using UnityEngine;

namespace Planetbase
{
	// Character looks for a matching transformer. Has a chance to interrupt getting a new resource.
	//
	public class AiRuleGoFillTransformers : AiRule
	{
		public AiRuleGoFillTransformers() : base() {}

		public override bool update( Character character )
		{
			if ( character.isFitForCriticalWork() )
			{
				Resource loadedResource = character.getLoadedResource();

				// Traded goods are left for the trade rules.
				if ( loadedResource != null && !loadedResource.isTraded() )
				{
					ConstructionComponent transformer = ConstructionComponent.findTransformer( character, loadedResource.getResourceType() );

					if ( transformer != null )
					{
						Transform resourcePoint = transformer.getResourcePoint( 0 );

						if ( resourcePoint != null )
						{
							// Targets the machine's first resource point, using both its position
							// and its rotation.
							return goTarget( character, new Target( transformer, resourcePoint.position, resourcePoint.rotation ), null, Location.Unknown );
						}
						else
						{
							// Without a resource point, the machine itself is the target.
							return goTarget( character, transformer, null, Location.Unknown );
						}
					}
				}
			}

			// False when the colonist is unfit, carries nothing, carries traded goods, or no
			// machine matches.
			return false;
		}
	}
}
