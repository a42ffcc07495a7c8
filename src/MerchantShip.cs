/*
 * A landing ship that trades with the colony while it stands on the landing pad.
 */
using UnityEngine;

namespace Planetbase
{
	public class MerchantShip : LandingShip
	{
		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabMerchantShip");
		}

		public bool canTrade()
		{
			return isLanded();
		}
	}
}
