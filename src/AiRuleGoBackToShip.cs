/*
 * A human without low status or any condition returns to its owned ship once that ship is
 * available.
 */
namespace Planetbase
{
	public class AiRuleGoBackToShip : AiRule
	{
		public override bool update(Character character)
		{
			if (!character.isLowStatus() && character.getCondition() == null)
			{
				Human human = character as Human;
				if (human != null && human.isOwnedShipAvailable())
				{
					return goTarget(character, new Target(human.getOwnedShip()));
				}
			}
			return false;
		}
	}
}
