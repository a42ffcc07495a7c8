/*
 * Sends a colonist who may carry and build to fetch one material still owed to a site that is
 * waiting for materials.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	// Character checks for the best construction site and adjusts the job accordingly.
	//
	public class AiRuleGoGetConstructionMaterials : AiRule
	{
		public AiRuleGoGetConstructionMaterials() : base() {}

		public override bool update( Character character )
		{
			if ( hasCarryPriority( character ) && hasBuildPriority( character ) && canBuild( character ) )
			{
				IList<Buildable> awaitingBuildables = Buildable.findAwaitingMaterials( character );

				// Sites are tried in the order findAwaitingMaterials returns them, and the first
				// successful fetch wins.
				for ( int i = 0; i < awaitingBuildables.Count; ++i )
				{
					Buildable buildable = awaitingBuildables[i];

					// Costs are predicted for this colonist and may be null or empty, in which
					// case the site is skipped.
					ResourceAmounts resourcesPending = buildable.getPredictedPendingConstructionCosts( character );

					if ( resourcesPending != null && !resourcesPending.isEmpty() )
					{
						// Get a random resource type needed by the buildable.
						int resourceTypeIndex = UnityEngine.Random.Range( 0, resourcesPending.getCount() );
						ResourceType resourceType = resourcesPending.get( resourceTypeIndex ).getResourceType();

						// If the one random type can't be fetched, the loop moves to the next site
						// without trying the site's other types.
						if ( goGetResource( character, resourceType, buildable ) )
						{
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
