/*
 * The debug mode: while on, descriptions show extra lines and lasers always intercept.
 */
namespace Planetbase
{
	public class DebugManager : Singleton<DebugManager>
	{
		private bool mEnabled;

		public void toggle()
		{
			mEnabled = !mEnabled;
		}

		public bool showExtraDescriptionInfo()
		{
			return mEnabled;
		}

		public bool is100PercentInterceptionChance()
		{
			return mEnabled;
		}
	}
}
