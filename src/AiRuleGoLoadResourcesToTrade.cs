/*
 * While a merchant ship is present and leaving the base is allowed, sends a colonist who may carry
 * and work to pick up a resource marked for trade, capping how many colonists target the same
 * ship.
 */
using UnityEngine;

namespace Planetbase
{
	// Character checks for any resources waiting for trade and adjusts their job to go pick them up.
	//
	public class AiRuleGoLoadResourcesToTrade : AiRule
	{
		public AiRuleGoLoadResourcesToTrade() : base() {}

		public override bool update( Character character )
		{
			if ( hasCarryPriority( character ) && canWork( character ) && Singleton<SecurityManager>.getInstance().isGoingOutsideAllowed() && Ship.getFirstOfType<MerchantShip>() != null )
			{
				Resource resource = Resource.findTraded( character );

				if ( resource != null )
				{
					// The ship is looked up by the resource's trader id, and the rule stops if it
					// is gone.
					Ship ship = Ship.find( resource.getTraderId() );

					if ( ship != null )
					{
						// Leave some for the actual trader.
						int maxTargets = 3 + Module.getCategoryModules( Module.Category.Airlock ).Count * 2;

						// Make sure there aren't too many people attempting to pick this up.
						if ( ship.getTargeterCount() < maxTargets )
						{
							// Passes the ship along with the resource as the second goTarget
							// argument.
							return goTarget( character, resource, ship, Location.Unknown );
						}
					}
				}
			}

			return false;
		}
	}
}
