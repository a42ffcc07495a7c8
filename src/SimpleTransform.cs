/*
 * A position and a rotation without an object: a camera pose, or a slot where a component goes.
 */
using UnityEngine;

namespace Planetbase
{
	public class SimpleTransform
	{
		private Vector3 mPosition;
		private Quaternion mRotation;

		public SimpleTransform(Vector3 position, Quaternion rotation)
		{
			mPosition = position;
			mRotation = rotation;
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		public Quaternion getRotation()
		{
			return mRotation;
		}
	}
}
