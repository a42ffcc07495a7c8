/*
 * Draws visitor events from the event types, posts their transmissions, and brings the visitors of
 * the ones the player accepts. Radio antennas may pick up transmissions that would be missed.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GuiDefinitions;

namespace Planetbase
{
	public class VisitorEventManager : Singleton<VisitorEventManager>
	{
		private Callback mOnTransmissionClick;
		private float mTimeToNextEvent = decideNextEventTime();

		// Transmissions heard and not yet accepted
		private List<VisitorEvent> mEvents = new List<VisitorEvent>();

		private static float decideNextEventTime()
		{
			return UnityEngine.Random.Range(5.0f * Util.MinuteInSeconds, 10.0f * Util.MinuteInSeconds);
		}

		// The callback opens a transmission when its message is clicked.
		public void init(Callback onTransmissionClick)
		{
			mOnTransmissionClick = onTransmissionClick;
		}

		// A visitor event comes with each period; only a colony with a landing pad is called, and
		// the transmission is heard as the radio antennas allow.
		public void update(float timeStep)
		{
			mTimeToNextEvent -= timeStep;
			if (mTimeToNextEvent < 0.0f)
			{
				mTimeToNextEvent = decideNextEventTime();
				if (LandingShipManager.findLandingPad() != null && UnityEngine.Random.value < getRadioInterceptionChance())
				{
					List<VisitorEventType> eventTypes = TypeList<VisitorEventType, VisitorEventTypeList>.get();
					VisitorEvent visitorEvent = new VisitorEvent(eventTypes[UnityEngine.Random.Range(0, eventTypes.Count)]);
					mEvents.Add(visitorEvent);
					MessageLog.getInstance().addMessage(new Message(StringList.get("message_transmission"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon(), mOnTransmissionClick, visitorEvent, Message.FlagImportant));
				}
			}
		}

		// A transmission is accepted once; its visitors then land as soon as a pad is free.
		public void onEventAccepted(VisitorEvent visitorEvent)
		{
			if (mEvents.Remove(visitorEvent))
			{
				LandingShipManager.getInstance().addAcceptedEvent(visitorEvent);
			}
		}

		// The chance that radio antennas hear a transmission.
		public float getRadioInterceptionChance()
		{
			return Module.calculateRadioInterceptionChance();
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeFloat(node, "time-to-next-event", mTimeToNextEvent);
			foreach (VisitorEvent visitorEvent in mEvents)
			{
				Serialization.serializeString(node, "event", visitorEvent.getEventType().GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			mTimeToNextEvent = Serialization.deserializeFloat(node["time-to-next-event"]);
			foreach (XmlNode child in node.SelectNodes("event"))
			{
				mEvents.Add(new VisitorEvent(TypeList<VisitorEventType, VisitorEventTypeList>.find(Serialization.deserializeString(child))));
			}
		}
	}
}
