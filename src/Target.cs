/*
 * Where a character walks to and what it acts on when it gets there: a bare point in a location, or
 * a selectable with an optional stand point and facing, an arrival radius and flags.
 */
using UnityEngine;

namespace Planetbase
{
	public class Target
	{
		private Selectable mSelectable;
		private Vector3 mPosition;
		private Quaternion mRotation = Quaternion.identity;
		private Location mLocation;
		private float mRadius;
		private int mFlags;

		public Target(Vector3 position, Location location)
		{
			mPosition = position;
			mLocation = location;
		}

		public Target(Selectable selectable)
		{
			mSelectable = selectable;
			mPosition = selectable.getPosition();
			mLocation = selectable.getLocation();
		}

		public Target(Selectable selectable, Vector3 position)
		{
			mSelectable = selectable;
			mPosition = position;
			mLocation = selectable.getLocation();
		}

		public Target(Selectable selectable, Vector3 position, Quaternion rotation)
		{
			mSelectable = selectable;
			mPosition = position;
			mRotation = rotation;
			mLocation = selectable.getLocation();
		}

		public Selectable getSelectable()
		{
			return mSelectable;
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		public void setPosition(Vector3 position)
		{
			mPosition = position;
		}

		public Location getLocation()
		{
			return mLocation;
		}

		public void setLocation(Location location)
		{
			mLocation = location;
		}

		public void setRadius(float radius)
		{
			mRadius = radius;
		}

		// How near to the selectable, wherever it has gone, counts as arriving (0: the point itself)
		public float getRadius()
		{
			return mRadius;
		}

		public void setFlag(int flag)
		{
			mFlags |= flag;
		}

		// Passed to the path search: flag 1 lets the walk cross locked doors
		public int getFlags()
		{
			return mFlags;
		}
	}
}
