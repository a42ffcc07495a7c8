/* Stand-in for the game engine: position, rotation and scale of a GameObject in a parent/child hierarchy (Transform),
   local values stored, world values computed through the parents. */
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal List<Transform> mChildren = new List<Transform>();
		internal Vector3 mLocalPosition = Vector3.zero;
		internal Quaternion mLocalRotation = Quaternion.identity;
		internal Vector3 mLocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Quaternion localRotation { get { return mLocalRotation; } set { mLocalRotation = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }

		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint(mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = mLocalPosition + mLocalRotation * Vector3.Scale(mLocalScale, p);
			return mParent == null ? w : mParent.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (mParent != null)
			{
				p = mParent.InverseTransformPoint(p);
			}
			return Vector3Ext.divide(Quaternion.Inverse(mLocalRotation) * (p - mLocalPosition), mLocalScale);
		}

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Rotate(float x, float y, float z) { mLocalRotation = mLocalRotation * Quaternion.Euler(x, y, z); }

		// Setting the parent keeps the world pose.
		public Transform parent { get { return mParent; } set { SetParent(value, true); } }

		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (mParent != null)
			{
				mParent.mChildren.Remove(this);
			}
			mParent = p;
			if (p != null)
			{
				p.mChildren.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				mLocalScale = p == null ? scale : Vector3Ext.divide(scale, p.lossyScale);
			}
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }
		public int childCount { get { return mChildren.Count; } }
		/// <summary>
		/// An index outside the children throws ArgumentOutOfRangeException from the list in this
		/// stub, where Unity throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) { return mChildren[index]; }

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}

		/// <summary>
		/// When the GameObject is neither destroyed nor pending destruction, this stub does nothing
		/// and reports nothing. Unity instead logs an error when a Transform alone is destroyed,
		/// and leaves it in place.
		/// </summary>
		internal override void destroyNow()
		{
			// A Transform goes with its GameObject only.
			if (gameObject.mDestroyed || gameObject.mDestroyPending)
			{
				base.destroyNow();
			}
		}
	}
}
