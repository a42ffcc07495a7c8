/*
 * Remembers which planet the current game is played on, by its index in the planet list.
 */
using System.Xml;

namespace Planetbase
{
	public class PlanetManager : Singleton<PlanetManager>
	{
		private int mCurrentPlanetIndex;

		public static Planet getCurrentPlanet()
		{
			return TypeList<Planet, PlanetList>.get()[getInstance().mCurrentPlanetIndex];
		}

		public void setCurrentPlanetIndex(int index)
		{
			mCurrentPlanetIndex = index;
		}

		public int getCurrentPlanetIndex()
		{
			return mCurrentPlanetIndex;
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeInt(node, "index", mCurrentPlanetIndex);
		}

		public void deserialize(XmlNode node)
		{
			mCurrentPlanetIndex = Serialization.deserializeInt(node["index"]);
		}
	}
}
