/*
 * Starts repairing the target buildable when the character is fit for critical work and in the
 * same location, and the buildable counts as damaged for the character's specialization.
 */
namespace Planetbase
{
	public class AiRuleRepair : AiTargetRule
	{
		public AiRuleRepair()
		{
		}

		public override bool update( Character character )
		{
			if( character.isFitForCriticalWork() )
			{
				Buildable buildable = character.getTargetBuildable();
				if( buildable != null && character.getLocation() == buildable.getLocation() )
				{
					ResourceType repairResource = buildable.getRepairResource();
					// With no repair resource the hands must be empty; otherwise the carried
					// resource must be the repair type, looked up by its class name.
					if( ( repairResource == null && ! character.isLoaded() ) || ( repairResource != null && character.isCarrying( TypeList< ResourceType, ResourceTypeList >.find( repairResource.GetType().Name ) ) ) )
					{
						if( buildable.isDamaged( character.getSpecialization() ) )
						{
							Interaction.create< InteractionRepairBuildable >( character, buildable );
							return true;
						}
					}
				}
			}

			return false;
		}
	}
}
