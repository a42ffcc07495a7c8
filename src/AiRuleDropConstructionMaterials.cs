/*
 * Hands a carried resource to a buildable awaiting materials when this character's predicted
 * pending costs still include its type. The resource is then marked Busy and the character walks
 * back out.
 */
namespace Planetbase
{
	public class AiRuleDropConstructionMaterials : AiTargetRule
	{
		public AiRuleDropConstructionMaterials()
		{
		}

		public override bool update( Character character )
		{
			Resource resource = character.getLoadedResource();
			if( resource != null )
			{
				Buildable buildable = character.getTargetBuildable();
				if( buildable != null && buildable.isAwaitingMaterials() && buildable.getPredictedPendingConstructionCosts( character ).containsResourceType( resource.getResourceType() ) )
				{
					buildable.addConstructionMaterial( resource );
					character.unloadResource( Resource.State.Busy );
					// Steps back 1.5 radii opposite the facing direction, e.g. a radius of 4 gives
					// 6.
					character.startWalking( character.getPosition() - character.getDirection() * buildable.getRadius() * 1.5f, Location.Exterior );
					return true;
				}
			}

			return false;
		}
	}
}
