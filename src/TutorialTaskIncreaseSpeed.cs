/*
 * A tutorial task: run the game faster than normal speed, counting only when every earlier task is
 * done or waiting.
 */
namespace Planetbase
{
	public class TutorialTaskIncreaseSpeed : TutorialTask
	{
		public override string getString()
		{
			return StringList.get("tutorial_increase_speed");
		}

		public override bool update(bool allEarlierDoneOrWaiting)
		{
			mDone = allEarlierDoneOrWaiting && TimeManager.getInstance().getTimeScale() > 1.0f;

			return mDone;
		}
	}
}
