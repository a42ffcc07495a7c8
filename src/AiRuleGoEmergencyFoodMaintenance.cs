/*
 * When the colony is low on food, a character passing canBuild whose specialization has flag 512
 * heads to a damaged component matching that specialization.
 */
namespace Planetbase
{
	public class AiRuleGoEmergencyFoodMaintenance : AiRule
	{
		public override bool update(Character character)
		{
			if (character.getSpecialization().hasFlag(512) && canBuild(character) && Singleton<Colony>.getInstance().isLowOnFood())
			{
				ConstructionComponent component = ConstructionComponent.findDamaged(character, character.getSpecialization());
				if (component != null)
				{
					return goTarget(character, component);
				}
			}
			return false;
		}
	}
}
