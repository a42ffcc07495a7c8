/*
 * The world-space sprites (signs and icons over objects), all destroyed when a game ends.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public static class SpriteManager
	{
		private static List<GameObject> mSprites = new List<GameObject>();

		public static void destroyAll()
		{
			foreach (GameObject sprite in mSprites)
			{
				Object.Destroy(sprite);
			}
			mSprites.Clear();
		}
	}
}
