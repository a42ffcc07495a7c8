/*
 * The general mini panel at the top left: the colony's name and colonist count, refreshed each
 * update.
 */
namespace Planetbase
{
	public class GuiGeneralPanel
	{
		private string mColonyName;
		private int mColonistCount;

		public void update(float unscaledTimeStep)
		{
			Colony colony = Singleton<Colony>.getInstance();
			mColonyName = colony.getName();
			mColonistCount = colony.getColonistCount();
		}

		public string getColonyName()
		{
			return mColonyName;
		}

		public int getColonistCount()
		{
			return mColonistCount;
		}
	}
}
