/*
 * Starts building for an empty-handed character with the Build flag when the target buildable
 * awaits a builder at the character's location.
 */
namespace Planetbase
{
	public class AiRuleBuild : AiTargetRule
	{
		public AiRuleBuild()
		{
		}

		public override bool update( Character character )
		{
			if( ! character.isLoaded() && character.hasFlag( Character.Flag.Build ) )
			{
				Buildable buildable = character.getTargetBuildable();
				if( buildable != null && buildable.getBuildLocation() == character.getLocation() && buildable.isAwaitingBuilder() )
				{
					Interaction.create< InteractionBuild >( character, buildable );
					return true;
				}
			}
  
			return false;
		}
	}
}
