/*
 * A human reaching the ship that brought it gets on board, and is gone from the colony.
 */
namespace Planetbase
{
	public class AiRuleBoardShip : AiTargetRule
	{
		public override bool update(Character character)
		{
			Human human = character as Human;
			if (human != null && character.getTarget().getSelectable() == human.getOwnedShip() && human.isOwnedShipAvailable())
			{
				character.setIdle();
				character.destroy();
				return true;
			}
			return false;
		}
	}
}
