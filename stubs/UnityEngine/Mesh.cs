/* Stand-in for the game engine: meshes (Mesh) with vertices, triangles and bounds; combining meshes (CombineInstance). */
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];
		private Vector3[] mNormals = new Vector3[0];
		private Vector2[] mUv = new Vector2[0];
		private int[] mTriangles = new int[0];
		private Bounds mBounds;

		public Vector3[] vertices { get { return (Vector3[])mVertices.Clone(); } set { mVertices = (Vector3[])value.Clone(); RecalculateBounds(); } }
		public Vector3[] normals { get { return (Vector3[])mNormals.Clone(); } set { mNormals = (Vector3[])value.Clone(); } }
		public Vector2[] uv { get { return (Vector2[])mUv.Clone(); } set { mUv = (Vector2[])value.Clone(); } }
		public int[] triangles { get { return (int[])mTriangles.Clone(); } set { mTriangles = (int[])value.Clone(); } }
		public int vertexCount { get { return mVertices.Length; } }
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

		public void RecalculateNormals()
		{
			Vector3[] n = new Vector3[mVertices.Length];
			for (int i = 0; i + 2 < mTriangles.Length; i += 3)
			{
				int a = mTriangles[i], b = mTriangles[i + 1], c = mTriangles[i + 2];
				Vector3 face = Vector3.Cross(mVertices[b] - mVertices[a], mVertices[c] - mVertices[a]);
				n[a] += face;
				n[b] += face;
				n[c] += face;
			}
			for (int i = 0; i < n.Length; i++)
			{
				n[i].Normalize();
			}
			mNormals = n;
		}

		// Merges the meshes, each moved by its matrix; bounds cover every source's bounds.
		public void CombineMeshes(CombineInstance[] combine)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<Vector3> normals = new List<Vector3>();
			List<Vector2> uv = new List<Vector2>();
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
				foreach (Vector3 v in ci.mesh.mNormals)
				{
					normals.Add(ci.transform.MultiplyVector(v).normalized);
				}
				uv.AddRange(ci.mesh.mUv);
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
			mNormals = normals.ToArray();
			mUv = uv.ToArray();
			mTriangles = triangles.ToArray();
			mBounds = bounds;
		}

		internal override Object cloneAsset()
		{
			Mesh m = (Mesh)base.cloneAsset();
			m.mVertices = (Vector3[])mVertices.Clone();
			m.mNormals = (Vector3[])mNormals.Clone();
			m.mUv = (Vector2[])mUv.Clone();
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
