/*
 * Collects the colony's statistics over the game.
 */
using System.Xml;

namespace Planetbase
{
	public class StatsCollector : Singleton<StatsCollector>
	{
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
