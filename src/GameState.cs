/*
 * Base of the game's screens: the lifecycle that GameManager drives. A state loads in steps until
 * load() answers true, then is updated, drawn and finally destroyed when the next state takes over.
 */
namespace Planetbase
{
	public abstract class GameState
	{
		public virtual bool load()
		{
			return true;
		}

		public virtual void onStartUpdating()
		{
		}

		public virtual void destroy()
		{
		}

		public virtual void fixedUpdate(float timeStep, int frameIndex)
		{
		}

		public virtual void update(float timeStep)
		{
		}

		public virtual bool isEndOfFramePending()
		{
			return false;
		}

		public virtual void onEndOfFrame()
		{
		}

		public virtual bool isCameraFixed()
		{
			return true;
		}

		public virtual void onGui()
		{
		}

		public virtual bool shouldShowLoadingScreen()
		{
			return false;
		}

		public virtual float getLoadingWaitTime()
		{
			return 0f;
		}

		public virtual bool isTitleState()
		{
			return false;
		}

		public virtual bool shouldFadeIn()
		{
			return false;
		}
	}
}
