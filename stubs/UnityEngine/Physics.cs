/* Stand-in for the game engine: collision queries (Physics) against the colliders present in the scene, honouring
   layer masks and enabled/active state; hit results (RaycastHit). Sphere casts sweep the shapes grown by the radius. */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct RaycastHit
	{
		private Collider mCollider;

		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get { return mCollider; } }

		internal RaycastHit(Collider collider, float distance, Vector3 point, Vector3 normal) : this()
		{
			mCollider = collider;
			this.distance = distance;
			this.point = point;
			this.normal = normal;
		}
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			return nearest(cast(ray, 0f, maxDistance, layerMask, false), out hitInfo);
		}

		// Colliders the sphere already overlaps at the start are reported with distance 0.
		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask)
		{
			return cast(new Ray(origin, direction), radius, maxDistance, layerMask, true).ToArray();
		}

		public static bool CheckSphere(Vector3 position, float radius, int layerMask)
		{
			foreach (Collider c in live(layerMask))
			{
				if (c.overlaps(position, radius))
				{
					return true;
				}
			}
			return false;
		}

		private static List<Collider> live(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Collider c in EngineHost.sColliders)
			{
				GameObject go = c.gameObject;
				if (c.enabled && !c.mDestroyed && go.isInScene && go.activeInHierarchy && ((1 << go.layer) & layerMask) != 0)
				{
					list.Add(c);
				}
			}
			return list;
		}

		private static List<RaycastHit> cast(Ray ray, float radius, float maxDistance, int layerMask, bool reportOverlaps)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in live(layerMask))
			{
				RaycastHit hit;
				if (c.cast(ray, radius, maxDistance, out hit))
				{
					if (hit.distance > 0f || reportOverlaps)
					{
						hits.Add(hit);
					}
				}
			}
			return hits;
		}

		private static bool nearest(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (RaycastHit h in hits)
			{
				if (!found || h.distance < hitInfo.distance)
				{
					hitInfo = h;
					found = true;
				}
			}
			return found;
		}

		// World axis-aligned box around a box given in the transform's local space.
		internal static Bounds worldBounds(Transform t, Bounds local)
		{
			Vector3 lo = local.min, hi = local.max;
			Bounds b = new Bounds(t.TransformPoint(lo), Vector3.zero);
			for (int i = 1; i < 8; i++)
			{
				b.Encapsulate(t.TransformPoint(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
			}
			return b;
		}
	}
}
