/*
 * Draws visitor events from the event types, posts their transmissions, and brings the visitors of
 * the ones the player accepts. Radio antennas may pick up transmissions that would be missed.
 */
using System;
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class VisitorEventManager : Singleton<VisitorEventManager>
	{
		private Callback mOnTransmissionClick;

		// The callback opens a transmission when its message is clicked.
		public void init(Callback onTransmissionClick)
		{
			mOnTransmissionClick = onTransmissionClick;
		}

		public void update(float timeStep)
		{
			throw new NotImplementedException("ships");
		}

		public void onEventAccepted(VisitorEvent visitorEvent)
		{
			throw new NotImplementedException("ships");
		}

		// The chance that radio antennas hear a transmission.
		public float getRadioInterceptionChance()
		{
			return Module.calculateRadioInterceptionChance();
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
