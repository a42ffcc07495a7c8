/*
 * Releases the weapon of a character with status flag 1 once its specialization stops combating;
 * always returns false.
 */
namespace Planetbase
{
	public class AiRuleReleaseWeapon : AiRule
	{
		public override bool update(Character character)
		{
			if (character.hasStatusFlag(1) && !Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()))
			{
				character.releaseWeapon();
			}
			return false;
		}
	}
}
