/*
 * The sun of the scene: one light object that the screens move around.
 */
using UnityEngine;

namespace Planetbase
{
	public class MainLight : Singleton<MainLight>
	{
		private GameObject mGameObject;

		public MainLight()
		{
			mGameObject = new GameObject("Main Light");
			mGameObject.AddComponent<Light>();
		}

		public GameObject getGameObject()
		{
			return mGameObject;
		}
	}
}
