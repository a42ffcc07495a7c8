/*
 * Mesh editing: cuts a round hole in a dome or base mesh where a corridor joins the module.
 */
using System;
using UnityEngine;

namespace Planetbase
{
	public static class MeshUtil
	{
		public static void makeSphericHole(Mesh mesh, Vector3 localCenter, float radius)
		{
			throw new NotImplementedException("building");
		}
	}
}
