/*
 * Physics helpers: the floor under a point, found by a ray cast down from well above it on the given
 * layers.
 */
using UnityEngine;

namespace Planetbase
{
	public static class PhysicsUtil
	{
		private const float RayHeight = 100.0f;

		// floor is the hit point, or the position itself when nothing is hit
		public static bool findFloor(Vector3 position, out Vector3 floor, int layerMask)
		{
			RaycastHit hit;
			if (Physics.Raycast(new Ray(position + Vector3.up * RayHeight, Vector3.down), out hit, RayHeight * 2.0f, layerMask))
			{
				floor = hit.point;
				return true;
			}
			floor = position;
			return false;
		}
	}
}
