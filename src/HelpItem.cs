/*
 * One help topic: its id (the key that opens it), title and text.
 */
namespace Planetbase
{
	public class HelpItem
	{
		private string mId;
		private string mTitle;
		private string mText;

		public HelpItem(string id, string title, string text)
		{
			mId = id;
			mTitle = title;
			mText = text;
		}

		public string getId()
		{
			return mId;
		}

		public string getTitle()
		{
			return mTitle;
		}

		public string getText()
		{
			return mText;
		}
	}
}
