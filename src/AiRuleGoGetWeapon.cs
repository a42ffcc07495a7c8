/*
 * During combat for its specialization, an unloaded character without status flag 1 fetches a Gun;
 * goGetResource runs only after the other checks pass.
 */
namespace Planetbase
{
	public class AiRuleGoGetWeapon : AiRule
	{
		public override bool update(Character character)
		{
			return  Singleton<SecurityManager>.getInstance().isSpecializationCombating(character.getSpecialization()) && 
					!character.hasStatusFlag(1) && 
					!character.isLoaded() &&
					goGetResource(character, TypeList<ResourceType, ResourceTypeList>.find<Gun>());
		}
	}
}
