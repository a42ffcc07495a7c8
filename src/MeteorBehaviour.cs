/*
 * The component on a falling meteor: it flies to its impact point, and an anti-meteor laser's
 * beam wears it down until it breaks apart.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public class MeteorBehaviour : MonoBehaviour
	{
		public void laserHit(Module laser, float timeStep)
		{
			throw new NotImplementedException("disasters");
		}
	}
}
