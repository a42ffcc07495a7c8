/*
 * A live particle effect: the spawned effect object and its particle systems, which can be sped
 * up, paused, have their emission turned off and on, or be stopped and left to die out.
 */
using UnityEngine;

namespace Planetbase
{
	public class ParticleSystemData
	{
		private GameObject mGameObject;
		private ParticleSystem[] mParticleSystems;

		public ParticleSystemData(GameObject instance)
		{
			mGameObject = instance;
			mParticleSystems = instance.GetComponentsInChildren<ParticleSystem>();
		}

		public GameObject getGameObject()
		{
			return mGameObject;
		}

		public void stop()
		{
			foreach (ParticleSystem particleSystem in mParticleSystems)
			{
				particleSystem.Stop();
			}
		}

		public bool isFinished()
		{
			if (mGameObject == null)
			{
				return true;
			}
			foreach (ParticleSystem particleSystem in mParticleSystems)
			{
				if (particleSystem.IsAlive())
				{
					return false;
				}
			}
			return true;
		}

		public void destroy()
		{
			Object.Destroy(mGameObject);
			mGameObject = null;
		}

		public void onTimeScaleChanged(float timeScale, bool paused)
		{
			foreach (ParticleSystem particleSystem in mParticleSystems)
			{
				particleSystem.playbackSpeed = paused ? 0.0f : timeScale;
			}
		}

		public void setEmissionEnabled(bool enabled)
		{
			foreach (ParticleSystem particleSystem in mParticleSystems)
			{
				particleSystem.enableEmission = enabled;
			}
		}
	}
}
