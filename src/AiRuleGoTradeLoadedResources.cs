/*
 * Sends a colonist carrying a resource marked for trade to the merchant ship that traded it.
 */
using UnityEngine;

namespace Planetbase
{
	// Character with loaded resource intended for trading goes to meet the merchant ship.
	//
	public class AiRuleGoTradeLoadedResources : AiRule
	{
		public AiRuleGoTradeLoadedResources() : base() {}

		public override bool update( Character character )
		{
			// Checks isFitForWork, not the stricter critical-work check used by the other delivery
			// rules.
			if ( Singleton<SecurityManager>.getInstance().isGoingOutsideAllowed() && character.isFitForWork() )
			{
				Resource resource = character.getLoadedResource();

				if ( resource != null && resource.isTraded() )
				{
					// The cast gives null if the trader is missing or is not a MerchantShip.
					MerchantShip merchantShip = Ship.find( resource.getTraderId() ) as MerchantShip;

					// Go to the merchant ship if it is one.
					if ( merchantShip != null )
					{
						// The goal point is the ship position moved against its direction by its
						// direction vector scaled by its radius.
						return goTarget( character, new Target( merchantShip, merchantShip.getPosition() - merchantShip.getDirection() * merchantShip.getRadius() ), null, Location.Unknown );
					}
				}
			}

			return false;
		}
	}
}
