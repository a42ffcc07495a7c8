/*
 * Sends ships to the colony's landing pads: new colonists, merchants and visitors, as the landing
 * permissions allow. Colonist and merchant ships come on their own timers; the visitors of accepted
 * events wait for a free pad. A ship only lands on a free operational pad, while going outside is
 * allowed and no sandstorm blows.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class LandingShipManager : Singleton<LandingShipManager>
	{
		private float mTimeToNextColonistShip = decideNextShipTime();
		private float mTimeToNextMerchantShip = decideNextShipTime();
		private List<VisitorEvent> mAcceptedEvents = new List<VisitorEvent>();

		private static float decideNextShipTime()
		{
			return UnityEngine.Random.Range(5.0f * Util.MinuteInSeconds, 10.0f * Util.MinuteInSeconds);
		}

		public void update(float timeStep)
		{
			mTimeToNextColonistShip -= timeStep;
			mTimeToNextMerchantShip -= timeStep;

			if (mAcceptedEvents.Count > 0)
			{
				VisitorEventType eventType = mAcceptedEvents[0].getEventType();
				if (trySendShip<VisitorShip>(eventType.getShipSize(), eventType.getVisitorShipType()))
				{
					mAcceptedEvents.RemoveAt(0);
				}
			}
			else if (mTimeToNextColonistShip < 0.0f)
			{
				if (trySendShip<ColonistShip>(LandingShip.Size.Regular))
				{
					mTimeToNextColonistShip = decideNextShipTime();
				}
			}
			else if (mTimeToNextMerchantShip < 0.0f)
			{
				if (trySendShip<MerchantShip>(LandingShip.Size.Regular))
				{
					mTimeToNextMerchantShip = decideNextShipTime();
				}
			}
		}

		// The visitors of an accepted event come with the next free pad.
		public void addAcceptedEvent(VisitorEvent visitorEvent)
		{
			mAcceptedEvents.Add(visitorEvent);
		}

		// The landing permissions: a free operational pad, outside allowed, no sandstorm.
		public static Module findLandingPad()
		{
			Module landingPad = Module.findOperational(TerrainGenerator.getInstance().getCenter(), 4096, 0);
			if (landingPad != null && SecurityManager.getInstance().isGoingOutsideAllowed() && !SandstormManager.getInstance().isSandstormInprogress())
			{
				return landingPad;
			}
			return null;
		}

		private bool trySendShip<T>(LandingShip.Size size, VisitorShipType visitorShipType = VisitorShipType.Count) where T : LandingShip, new()
		{
			Module landingPad = findLandingPad();
			if (landingPad == null)
			{
				return false;
			}
			LandingShip ship = LandingShip.create<T>(landingPad, size, visitorShipType);
			// Colonist ships may carry intruders once the colony's prestige (per hundred) passes the
			// planet's minimum; radio antennas may intercept them on the way
			if (ship is ColonistShip && UnityEngine.Random.value < Module.calculateTotalPrestige() * 0.01f - PlanetManager.getCurrentPlanet().getIntruderMinPrestige())
			{
				ship.setIntruders();
				if (UnityEngine.Random.value < Module.calculateRadioInterceptionChance())
				{
					MessageLog.getInstance().addMessage(new Message(StringList.get("message_intruders_detected"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeRadioAntenna>().getIcon(), ship, Message.FlagWarning));
				}
			}
			return true;
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeFloat(node, "time-to-next-colonist-ship", mTimeToNextColonistShip);
			Serialization.serializeFloat(node, "time-to-next-merchant-ship", mTimeToNextMerchantShip);
			foreach (VisitorEvent visitorEvent in mAcceptedEvents)
			{
				Serialization.serializeString(node, "accepted-event", visitorEvent.getEventType().GetType().Name);
			}
		}

		public void deserialize(XmlNode node)
		{
			mTimeToNextColonistShip = Serialization.deserializeFloat(node["time-to-next-colonist-ship"]);
			mTimeToNextMerchantShip = Serialization.deserializeFloat(node["time-to-next-merchant-ship"]);
			foreach (XmlNode child in node.SelectNodes("accepted-event"))
			{
				mAcceptedEvents.Add(new VisitorEvent(TypeList<VisitorEventType, VisitorEventTypeList>.find(Serialization.deserializeString(child))));
			}
		}
	}
}
