/*
 * One objective of a tutorial stage: its text, and whether it is done, or done by the player but
 * waiting for the game (a construction to finish). update is told whether every earlier task is
 * done or waiting, and answers whether its state changed.
 */
namespace Planetbase
{
	public abstract class TutorialTask
	{
		protected bool mDone;
		protected bool mWaiting;

		public abstract string getString();

		public bool isDone()
		{
			return mDone;
		}

		public bool isWaiting()
		{
			return mWaiting;
		}

		public abstract bool update(bool allEarlierDoneOrWaiting);
	}
}
