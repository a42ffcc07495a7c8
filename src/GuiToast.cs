/*
 * A short on-screen notice that expires after its time (float.MaxValue keeps it until replaced).
 */
namespace Planetbase
{
	public class GuiToast
	{
		private string mText;
		private float mTimeLeft;

		public GuiToast(string text, float timeLeft)
		{
			mText = text;
			mTimeLeft = timeLeft;
		}

		public string getText()
		{
			return mText;
		}

		// True once expired.
		public bool update(float timeStep)
		{
			mTimeLeft -= timeStep;
			return mTimeLeft <= 0f;
		}
	}
}
