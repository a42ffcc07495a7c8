/*
 * Timed gameplay hints for beginners: each hint is a message whose click opens its help topic
 * through the help callback (called with the help id).
 */
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class GameHintManager : Singleton<GameHintManager>
	{
		private Callback mOnHelp;

		public void init(Callback onHelp)
		{
			mOnHelp = onHelp;
		}

		public void update(float timeStep)
		{
			throw new System.NotImplementedException("messages");
		}

		public void serialize(XmlNode parent, string name)
		{
			throw new System.NotImplementedException("save-load");
		}

		public void deserialize(XmlNode node)
		{
			throw new System.NotImplementedException("save-load");
		}
	}
}
