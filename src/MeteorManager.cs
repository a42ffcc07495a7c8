/*
 * Meteor events, a sibling of SandstormManager and SolarFlareManager: on planets with a meteor
 * risk it schedules meteors, warns through the telescope, and sends meteors that hit modules
 * unless an anti-meteor laser takes them down. Saved as "meteor-manager".
 */
using System;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class MeteorManager : Singleton<MeteorManager>
	{
		private const float WarningTime = 60.0f;
		private const float TargetRadius = 100.0f;

		private float mTimeToNextMeteor;
		private GameObject mMeteor;

		public MeteorManager()
		{
			decideNextMeteor();
		}

		public override void destroy()
		{
			base.destroy();
			if (mMeteor != null)
			{
				UnityEngine.Object.Destroy(mMeteor);
				mMeteor = null;
			}
		}

		private void decideNextMeteor()
		{
			mTimeToNextMeteor = UnityEngine.Random.Range(30.0f * Util.MinuteInSeconds, 60.0f * Util.MinuteInSeconds);
			if (PlanetManager.getCurrentPlanet().getMeteorRisk() == Planet.Quantity.Low)
			{
				mTimeToNextMeteor *= 2.0f;
			}
		}

		public void update(float timeStep)
		{
			if (PlanetManager.getCurrentPlanet().getMeteorRisk() != Planet.Quantity.None)
			{
				if (mMeteor != null)
				{
					if (mMeteor.GetComponent<MeteorBehaviour>().fall(timeStep))
					{
						mMeteor = null;
					}
				}
				else
				{
					if (mTimeToNextMeteor > WarningTime && mTimeToNextMeteor - timeStep <= WarningTime && UnityEngine.Random.value <= Colony.getInstance().getDisasterInterceptionChance())
					{
						MessageLog.getInstance().addMessage(new Message(StringList.get("message_meteor_detected"), TypeList<ModuleType, ModuleTypeList>.find<ModuleTypeTelescope>().getIcon(), Message.FlagImportant));
					}
					mTimeToNextMeteor -= timeStep;
					if (mTimeToNextMeteor < 0.0f)
					{
						triggerMeteor();
						decideNextMeteor();
					}
				}
			}
		}

		// Sends a meteor at the module nearest a random point of the base, and the best charged laser at it
		public void triggerMeteor()
		{
			Vector3 center = TerrainGenerator.getInstance().getCenter();
			Module target = Module.findClosest(center + new Vector3(UnityEngine.Random.Range(-TargetRadius, TargetRadius), 0.0f, UnityEngine.Random.Range(-TargetRadius, TargetRadius)));
			if (target != null)
			{
				mMeteor = new GameObject("Meteor");
				mMeteor.AddComponent<MeteorBehaviour>().init(target);
				Module laser = Module.findLaser(target.getPosition());
				if (laser != null)
				{
					laser.setTargetMeteor(mMeteor);
				}
			}
		}

		public void serialize(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			Serialization.serializeFloat(node, "time-to-next-meteor", mTimeToNextMeteor);
		}

		public void deserialize(XmlNode node)
		{
			mTimeToNextMeteor = Serialization.deserializeFloat(node["time-to-next-meteor"]);
		}
	}
}
