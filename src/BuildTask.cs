/*
 * One part of a module's model raised or faded in while the module is built, with the extra parts
 * that move along with it. Its size and place are taken from its renderer when the task is made;
 * a builder stands in front of it, facing it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public class BuildTask
	{
		private GameObject mGameObject;
		private List<GameObject> mSecondaryObjects = new List<GameObject>();
		private Vector3 mExtents;
		private Vector3 mPosition;

		public BuildTask(GameObject part)
		{
			mGameObject = part;
			mPosition = part.transform.position;
			Renderer renderer = part.GetComponent<Renderer>();
			if (renderer != null)
			{
				mExtents = renderer.bounds.extents;
				mPosition = renderer.bounds.center;
			}
		}

		public void addSecondaryObject(GameObject gameObject)
		{
			mSecondaryObjects.Add(gameObject);
		}

		public GameObject getGameObject()
		{
			return mGameObject;
		}

		public int getSecondaryObjectCount()
		{
			return mSecondaryObjects.Count;
		}

		public GameObject getSecondaryObject(int i)
		{
			return mSecondaryObjects[i];
		}

		public Vector3 getExtents()
		{
			return mExtents;
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		/// The builder faces the part level with the ground, from the suggested side.
		public Vector3 getBuildDirection(Vector3 suggested)
		{
			suggested.y = 0.0f;
			return suggested.normalized;
		}
	}
}
