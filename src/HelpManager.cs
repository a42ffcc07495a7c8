/*
 * The help topic database: finds a topic by id ("help" is the index page). A topic's title and text
 * are the string table's "help_<id>_title" and "help_<id>".
 */
namespace Planetbase
{
	public class HelpManager : Singleton<HelpManager>
	{
		public HelpItem findItem(string id)
		{
			return new HelpItem(id, StringList.get("help_" + id + "_title"), StringList.get("help_" + id));
		}
	}
}
