/*
 * The game speed: paused, normal or one of the fast speeds. The game's fixed step is scaled by it.
 * The reduced scale follows it only up to a cap, for effects that would look wrong when sped up too
 * much. Particles and the sandstorm hear each change.
 */
using UnityEngine;

namespace Planetbase
{
	public class TimeManager : Singleton<TimeManager>
	{
		private static readonly float[] TimeScales = { 0.0f, 1.0f, 2.0f, 3.0f };
		private const int NormalSpeedIndex = 1;
		private const float MaxReducedTimeScale = 2.0f;

		private int mSpeedIndex = NormalSpeedIndex;

		public float getTimeScale()
		{
			return TimeScales[mSpeedIndex];
		}

		public float getReducedTimeScale()
		{
			return Mathf.Min(getTimeScale(), MaxReducedTimeScale);
		}

		public bool isPaused()
		{
			return getTimeScale() == 0.0f;
		}

		public void increaseSpeed()
		{
			setSpeedIndex(Mathf.Min(mSpeedIndex + 1, TimeScales.Length - 1));
		}

		public void decreaseSpeed()
		{
			setSpeedIndex(Mathf.Max(mSpeedIndex - 1, 0));
		}

		public void setNormalSpeed()
		{
			setSpeedIndex(NormalSpeedIndex);
		}

		private void setSpeedIndex(int speedIndex)
		{
			mSpeedIndex = speedIndex;
			ParticleManager.getInstance().onTimeScaleChanged(getReducedTimeScale(), isPaused());
			SandstormManager.getInstance().onTimeScaleChanged(getReducedTimeScale(), isPaused());
		}
	}
}
