/*
 * Meteor events, a sibling of SandstormManager and SolarFlareManager: on planets with a meteor
 * risk it schedules meteors, warns through the telescope, and sends meteors that hit modules
 * unless an anti-meteor laser takes them down. Saved as "meteor-manager".
 */
using System;
using System.Xml;

namespace Planetbase
{
	public class MeteorManager : Singleton<MeteorManager>
	{
		public void update(float timeStep)
		{
			throw new NotImplementedException("disasters");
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
