/*
 * Hands a carried resource sold to a merchant ship over to that ship, once the carrier reaches it.
 */
namespace Planetbase
{
	public class AiRuleTradeResource : AiTargetRule
	{
		public override bool update(Character character)
		{
			Resource resource = character.getLoadedResource();
			MerchantShip merchantShip = character.getTarget().getSelectable() as MerchantShip;
			if (resource != null && merchantShip != null && resource.getTraderId() == merchantShip.getId())
			{
				merchantShip.loadTradedResource(character);
				character.setIdle();
				return true;
			}
			return false;
		}
	}
}
