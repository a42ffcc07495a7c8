/*
 * The help topic database: finds a topic by id ("help" is the index page).
 */
namespace Planetbase
{
	public class HelpManager : Singleton<HelpManager>
	{
		public HelpItem findItem(string id)
		{
			throw new System.NotImplementedException("selection");
		}
	}
}
