/*
 * A landing ship that brings new colonists to a landing pad.
 */
using UnityEngine;

namespace Planetbase
{
	public class ColonistShip : LandingShip
	{
		protected override GameObject getPrefab()
		{
			return ResourceUtil.loadPrefab("Prefabs/Ships/PrefabColonistShip");
		}
	}
}
