/*
 * Sends an empty-handed builder to the nearest site that has all its materials and waits for a
 * builder (AiRuleBuild starts the work on arrival): constructions, which wait only while going
 * outside is allowed, before components.
 */
namespace Planetbase
{
	public class AiRuleGoBuild : AiRule
	{
		public override bool update(Character character)
		{
			if (character.hasFlag(Character.Flag.Build) && canBuild(character))
			{
				Buildable buildable = Construction.findAwaitingBuilder(character);
				if (buildable == null)
				{
					buildable = ConstructionComponent.findAwaitingBuilder(character);
				}
				if (buildable != null)
				{
					Target target = new Target(buildable);
					target.setRadius(buildable.getRadius());
					return goTarget(character, target, null, buildable.getBuildLocation());
				}
			}
			return false;
		}
	}
}
