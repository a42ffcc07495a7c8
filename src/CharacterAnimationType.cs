/*
 * The animation clips a character can play; an Interaction asks for them through CharacterAnimation.
 */
namespace Planetbase
{
	public enum CharacterAnimationType
	{
		Idle,
		Walk,
		Build,
		EatFloor,
		Heal,
		WorkRepair,
		BeingRepaired
	}
}
