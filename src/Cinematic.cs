/*
 * A scripted camera sequence, played by the camera manager. While one plays the normal interface is
 * hidden, and the sequence may letterbox the screen with black bars or fade it.
 */
namespace Planetbase
{
	public abstract class Cinematic
	{
		protected float mBlackBars;
		protected float mFade;

		public float getBlackBars()
		{
			return mBlackBars;
		}

		public float getFade()
		{
			return mFade;
		}

		// Moves the camera on; true once the sequence is over.
		public abstract bool update(float timeStep);
	}
}
