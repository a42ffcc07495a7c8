/*
 * Mesh editing: cuts a round hole in a dome or base mesh where a corridor joins the module.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public static class MeshUtil
	{
		// Drops the triangles with a corner inside the sphere
		public static void makeSphericHole(Mesh mesh, Vector3 localCenter, float radius)
		{
			Vector3[] vertices = mesh.vertices;
			int[] triangles = mesh.triangles;
			List<int> kept = new List<int>();
			for (int i = 0; i + 2 < triangles.Length; i += 3)
			{
				if (!isInside(vertices[triangles[i]], localCenter, radius) && !isInside(vertices[triangles[i + 1]], localCenter, radius) && !isInside(vertices[triangles[i + 2]], localCenter, radius))
				{
					kept.Add(triangles[i]);
					kept.Add(triangles[i + 1]);
					kept.Add(triangles[i + 2]);
				}
			}
			mesh.triangles = kept.ToArray();
		}

		private static bool isInside(Vector3 vertex, Vector3 center, float radius)
		{
			return (vertex - center).sqrMagnitude < radius * radius;
		}
	}
}
