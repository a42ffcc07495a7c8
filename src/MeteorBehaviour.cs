/*
 * The component on a falling meteor: it flies to its impact point, and an anti-meteor laser's
 * beam wears it down until it breaks apart.
 */
using UnityEngine;

namespace Planetbase
{
	public class MeteorBehaviour : MonoBehaviour
	{
		private const float Speed = 25.0f;
		private const float BeamTimeToBreak = 1.5f;

		private Construction mTarget;
		// The laser firing at it, if any
		private Module mLaser;
		private float mIntegrity = 1.0f;

		// Places the meteor high above its target, coming in at an angle
		public void init(Construction target)
		{
			mTarget = target;
			float angle = Random.Range(0.0f, 2.0f * Mathf.PI);
			transform.position = target.getPosition() + new Vector3(Mathf.Cos(angle) * 150.0f, 150.0f, Mathf.Sin(angle) * 150.0f);
		}

		// Moves towards the target; true once the meteor is gone, by impact or broken by a laser
		public bool fall(float timeStep)
		{
			if (mIntegrity <= 0.0f)
			{
				return true;
			}
			transform.position = Vector3.MoveTowards(transform.position, mTarget.getPosition(), Speed * timeStep);
			if (transform.position == mTarget.getPosition())
			{
				mTarget.onMeteorImpact();
				if (mLaser != null)
				{
					mLaser.setTargetMeteor(null);
				}
				Destroy(gameObject);
				return true;
			}
			return false;
		}

		public void laserHit(Module laser, float timeStep)
		{
			mLaser = laser;
			mIntegrity -= timeStep / BeamTimeToBreak;
			if (mIntegrity <= 0.0f)
			{
				laser.setTargetMeteor(null);
				ParticleSystemData debris = ParticleManager.getInstance().create(ResourceList.getInstance().Particles.Sparks);
				debris.getGameObject().transform.position = transform.position;
				ParticleManager.getInstance().stop(debris);
				Destroy(gameObject);
			}
		}
	}
}
