/* Stand-in for the game engine: meshes (Mesh) with vertices, triangles and bounds; combining meshes (CombineInstance). */
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];
		private int[] mTriangles = new int[0];
		private Bounds mBounds;

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		/// <summary>
		/// Setting triangles leaves the bounds unchanged, unlike Unity, which recalculates them
		/// when triangles are assigned.
		/// </summary>
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
		public Bounds bounds { get { return mBounds; } set { mBounds = value; } }

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				mBounds = new Bounds();
				return;
			}
			mBounds = new Bounds(mVertices[0], Vector3.zero);
			foreach (Vector3 v in mVertices)
			{
				mBounds.Encapsulate(v);
			}
		}

		// Normals are not kept: nothing reads them back.
		public void RecalculateNormals()
		{
		}

		// Merges the meshes, each moved by its matrix; bounds cover every source's bounds.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			bool any = false;
			Bounds bounds = new Bounds();
			foreach (CombineInstance ci in combine)
			{
				if (ci.mesh == null)
				{
					continue;
				}
				int offset = vertices.Count;
				foreach (Vector3 v in ci.mesh.mVertices)
				{
					vertices.Add(ci.transform.MultiplyPoint3x4(v));
				}
				foreach (int t in ci.mesh.mTriangles)
				{
					triangles.Add(t + offset);
				}
				Vector3 lo = ci.mesh.mBounds.min, hi = ci.mesh.mBounds.max;
				for (int i = 0; i < 8; i++)
				{
					Vector3 corner = ci.transform.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z));
					if (!any)
					{
						bounds = new Bounds(corner, Vector3.zero);
						any = true;
					}
					bounds.Encapsulate(corner);
				}
			}
			mVertices = vertices.ToArray();
			mTriangles = triangles.ToArray();
			mBounds = bounds;
		}

		internal override Object cloneAsset()
		{
			Mesh m = (Mesh)base.cloneAsset();
			m.mVertices = (Vector3[])mVertices.Clone();
			m.mTriangles = (int[])mTriangles.Clone();
			return m;
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}
}
