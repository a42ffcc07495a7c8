/*
 * Sends a character that can carry and build to fetch a resource for the nearest transformer that
 * needs one and is under its manufacture limit. The rule returns true as soon as a fetch is
 * started.
 */
using System.Collections.Generic;

namespace Planetbase
{
	public class AiRuleGoLoadResourcesForTransformers : AiRule
	{
		#region Public methods
		public override bool update(Character character)
		{
			if(hasCarryPriority(character) && canBuild(character))
			{	// Check if any transformers need refueling
				TransformerList transformers = ConstructionComponent.findTransformers(character);
				for(int i = 0; i < transformers.getCount(); i++)
				{
					TransformerEntry entry = transformers.getTransformer(i);
					// Only get fuel for transformers which are permitted to be enabled
					bool enabled = Singleton<ManufactureLimits>.getInstance().isUnderLimit(entry.getTransformer());
					if(enabled)
					{
						List<ResourceType> predictedNeededResources = entry.getPredictedNeededResources();
						int highestCountResourceIndex = Resource.getHighestCountResourceIndex(predictedNeededResources);
						// Go fetch any needed resource, starting with resource having the highest storage count
						for(int j = 0; j < predictedNeededResources.Count; j++)
						{
							// Starts at the resource with the highest storage count and wraps
							// around. With three resources and index 1, the order is 1, 2, 0. An
							// empty list runs no iterations.
							ResourceType neededResourceType = predictedNeededResources[(j+highestCountResourceIndex)%predictedNeededResources.Count];
							bool targeted = goGetResource(character, neededResourceType, entry.getTransformer());
							if(targeted)
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}
		#endregion
	}
}
