/* Stand-in for the game engine: collision shapes (Collider, BoxCollider, TerrainCollider over a TerrainData heightfield)
   and their ray / sphere-sweep / overlap tests used by Physics. */
using System;

namespace UnityEngine
{
	public abstract class Collider : Component
	{
		public bool enabled = true;

		public abstract Bounds bounds { get; }

		// Sweeps a sphere of the radius (0 for a ray); a start inside the grown shape hits at distance 0.
		internal abstract bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit);
		internal abstract bool overlaps(Vector3 center, float radius);

		protected bool finish(Ray ray, float radius, float maxDistance, float t, Vector3 normal, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (float.IsNaN(t) || t > maxDistance || (t < 0f && radius <= 0f))
			{
				return false;
			}
			// A sweep that starts overlapping the shape hits at distance 0, facing back along the
			// ray; Unity's SphereCast skips colliders that the sphere overlaps at its start.
			hit = t < 0f ? new RaycastHit(this, 0f, ray.origin, -ray.direction) : new RaycastHit(this, t, ray.GetPoint(t) - normal * radius, normal);
			return true;
		}

		internal static Vector3 abs(Vector3 v)
		{
			return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
		}
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// A new box fits the mesh of its object.
		internal override void onAdded()
		{
			MeshFilter filter = GetComponent<MeshFilter>();
			if (filter != null && filter.sharedMesh != null)
			{
				center = filter.sharedMesh.bounds.center;
				size = filter.sharedMesh.bounds.size;
			}
		}

		public override Bounds bounds { get { return Physics.worldBounds(transform, new Bounds(center, size)); } }

		internal override bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			Transform t = transform;
			Vector3 o = t.InverseTransformPoint(ray.origin);
			Vector3 d = t.InverseTransformPoint(ray.origin + ray.direction) - o;
			// Growing the box by the radius on each axis gives it square corners, so near an edge
			// or a corner a sphere hits sooner than in Unity's exact sweep.
			Vector3 half = abs(size) * 0.5f + Vector3Ext.divide(new Vector3(radius, radius, radius), abs(t.lossyScale));
			float tmin, tmax;
			if (!Vector3Ext.raySlab(o, d, center - half, center + half, out tmin, out tmax) || tmax < 0f)
			{
				hit = new RaycastHit();
				return false;
			}
			Vector3 q = Vector3Ext.divide(o + d * tmin - center, half);
			Vector3 n = Math.Abs(q.x) >= Math.Abs(q.y) && Math.Abs(q.x) >= Math.Abs(q.z) ? new Vector3(Mathf.Sign(q.x), 0f, 0f)
				: (Math.Abs(q.y) >= Math.Abs(q.z) ? new Vector3(0f, Mathf.Sign(q.y), 0f) : new Vector3(0f, 0f, Mathf.Sign(q.z)));
			Vector3 normal = (t.rotation * Vector3Ext.divide(n, t.lossyScale)).normalized;
			return finish(ray, radius, maxDistance, tmin, normal, out hit);
		}

		internal override bool overlaps(Vector3 c, float radius)
		{
			Vector3 p = transform.InverseTransformPoint(c);
			Vector3 lo = center - abs(size) * 0.5f, hi = center + abs(size) * 0.5f;
			Vector3 clamped = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
			return (transform.TransformPoint(clamped) - c).magnitude <= radius;
		}
	}

	// Heightfield of a TerrainData placed at the object's position (terrains are not rotated or scaled).
	public sealed class TerrainCollider : Collider
	{
		public TerrainData terrainData;

		public override Bounds bounds
		{
			get
			{
				Vector3 size = terrainData != null ? terrainData.size : Vector3.zero;
				return new Bounds(transform.position + size * 0.5f, size);
			}
		}

		internal override bool cast(Ray ray, float radius, float maxDistance, out RaycastHit hit)
		{
			hit = new RaycastHit();
			if (terrainData == null)
			{
				return false;
			}
			Vector3 size = terrainData.size;
			Vector3 o = ray.origin - transform.position, d = ray.direction;
			float tmin, tmax;
			if (!Vector3Ext.raySlab(o, d, new Vector3(0f, -1e6f, 0f), new Vector3(size.x, size.y + radius + 0.01f, size.z), out tmin, out tmax) || tmax < 0f)
			{
				return false;
			}
			float start = Math.Max(tmin, 0f), end = Math.Min(tmax, maxDistance);
			// The sweep compares the vertical gap to the surface with the radius rather than the
			// true distance, so on a slope a sphere counts as touching later than in Unity's exact
			// sweep.
			Func<float, float> f = t => (o + d * t).y - terrainData.localHeight((o + d * t).x, (o + d * t).z) - radius;
			if (f(start) <= 0f)
			{
				return finish(ray, radius, maxDistance, start > 0f ? start : -1f, -d, out hit);
			}
			int res = Math.Max(terrainData.heightmapResolution - 1, 1);
			float step = Math.Max(Math.Min(size.x, size.z) / res * 0.5f, 0.01f);
			for (float t = start; t < end; t += step)
			{
				float t2 = Math.Min(t + step, end);
				if (f(t2) <= 0f)
				{
					float lo = t, hi = t2;
					for (int i = 0; i < 24; i++)
					{
						float mid = (lo + hi) * 0.5f;
						if (f(mid) > 0f)
						{
							lo = mid;
						}
						else
						{
							hi = mid;
						}
					}
					Vector3 p = o + d * hi;
					return finish(ray, radius, maxDistance, hi, terrainData.localNormal(p.x, p.z), out hit);
				}
			}
			return false;
		}

		internal override bool overlaps(Vector3 c, float radius)
		{
			if (terrainData == null)
			{
				return false;
			}
			Vector3 p = c - transform.position, size = terrainData.size;
			if (p.x < -radius || p.z < -radius || p.x > size.x + radius || p.z > size.z + radius)
			{
				return false;
			}
			return p.y - radius <= terrainData.localHeight(p.x, p.z);
		}
	}
}
