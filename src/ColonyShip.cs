/*
 * The ship that founds the colony: it lands on the chosen spot before anything is built and brings
 * the planet's starting crew and resources. It then stays on the ground until it is recycled.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public class ColonyShip : Ship
	{
		private const float Radius = 8.0f;

		private GameObject mModel;

		public static ColonyShip create(Vector3 spawnPosition, Vector3 landingPosition, ResourceAmounts startingResources)
		{
			throw new NotImplementedException("new-game");
		}

		public override string getName()
		{
			return StringList.get("colony_ship");
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		public override float getRadius()
		{
			return Radius;
		}
	}
}
