/*
 * Sends ships to the colony's landing pads: new colonists, merchants and visitors, as the landing
 * permissions allow.
 */
using System;
using System.Xml;

namespace Planetbase
{
	public class LandingShipManager : Singleton<LandingShipManager>
	{
		public void update(float timeStep)
		{
			throw new NotImplementedException("ships");
		}

		public void serialize(XmlNode rootNode, string name)
		{
			throw new NotImplementedException("save-load");
		}

		public void deserialize(XmlNode node)
		{
			throw new NotImplementedException("save-load");
		}
	}
}
