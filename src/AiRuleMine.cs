/*
 * Starts mining work for a fit character outdoors when the target construction is operational, has
 * the Mining flag and still has a free user slot.
 */
namespace Planetbase
{
	public class AiRuleMine : AiTargetRule
	{
		public AiRuleMine()
		{
		}

		public override bool update( Character character )
		{
			if( character.isFitForWork() && character.getLocation() == Location.Exterior )
			{
				Construction construction = character.getTargetConstruction();
				if( construction != null && construction.isOperational() && construction.hasFlag( Construction.Flag.Mining ) && construction.getInteractionCount() < construction.getMaxUsers() )
				{
					Interaction.create< InteractionWork >( character, construction );
					return true;
				}
			}

			return false;
		}
	}
}
