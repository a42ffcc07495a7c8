/*
 * Loads assets from the game's resources by path.
 */
using UnityEngine;

namespace Planetbase
{
	public static class ResourceUtil
	{
		public static GameObject loadPrefab(string path)
		{
			return Resources.Load<GameObject>(path);
		}
	}
}
