/*
 * A landing ship that brings the visitors of an accepted visitor event and takes them away again.
 */
using UnityEngine;

namespace Planetbase
{
	public class VisitorShip : LandingShip
	{
		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabVisitorShip");
		}
	}
}
