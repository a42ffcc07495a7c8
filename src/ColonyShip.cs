/*
 * The ship that founds the colony: it lands on the chosen spot before anything is built and brings
 * the planet's starting crew and resources. It then stays on the ground until it is recycled.
 */
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class ColonyShip : Ship
	{
		private const float Radius = 8.0f;
		// The descent slows down near the ground: this fraction of the height left a second, plus the
		// minimum speed
		private const float Braking = 0.5f;
		private const float MinSpeed = 1.0f;
		private const int TerrainMask = 1 << 8;

		private GameObject mModel;
		private Vector3 mLandingPosition;
		private ResourceAmounts mStartingResources;
		private bool mLanded;

		public ColonyShip()
		{
			mModel = Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Ships/PrefabColonyShip"));
			mModel.transform.SetParent(mObject.transform, false);
			mObject.setLayerRecursive(16);
		}

		public static ColonyShip create(Vector3 spawnPosition, Vector3 landingPosition, ResourceAmounts startingResources)
		{
			ColonyShip ship = new ColonyShip();
			ship.mLandingPosition = landingPosition;
			ship.mStartingResources = startingResources;
			ship.mObject.transform.position = spawnPosition;
			return ship;
		}

		protected override void serialize(XmlNode parent, string name)
		{
			base.serialize(parent, name);
			XmlNode node = parent.LastChild;
			Serialization.serializeBool(node, "landed", mLanded);
			Serialization.serializeVector3(node, "landing-position", mLandingPosition);
			mStartingResources.serialize(node, "starting-resources");
		}

		// A landed ship blocks the walk grid again; one still coming down lands as before
		protected override void deserialize(XmlNode node)
		{
			base.deserialize(node);
			mLanded = Serialization.deserializeBool(node["landed"]);
			mLandingPosition = Serialization.deserializeVector3(node["landing-position"]);
			mStartingResources = new ResourceAmounts();
			mStartingResources.deserialize(node["starting-resources"]);
			if (mLanded)
			{
				NavigationGraph.getExterior().addBlocker(getPosition(), Radius);
			}
		}

		public override void update(float timeStep)
		{
			if (!mLanded)
			{
				float distance = (mLandingPosition - getPosition()).magnitude;
				float step = (distance * Braking + MinSpeed) * timeStep;
				mObject.transform.position = Vector3.MoveTowards(getPosition(), mLandingPosition, step);
				if (distance <= step)
				{
					onLanded();
				}
			}
		}

		// The crew comes out in rows in front of the ship, and the cargo is set down in rows beside it
		private void onLanded()
		{
			mLanded = true;
			NavigationGraph.getExterior().addBlocker(getPosition(), Radius);

			int index = 0;
			foreach (SpecializationCount crew in PlanetManager.getCurrentPlanet().getStartingSpecializations())
			{
				for (int i = 0; i < crew.getCount(); ++i, ++index)
				{
					Character.create(crew.getSpecialization(), getUnloadPosition((index % 5) * 1.5f - 3.0f, Radius + 2.0f + (index / 5) * 1.5f), Location.Exterior);
				}
			}

			index = 0;
			foreach (ResourceAmount cargo in mStartingResources)
			{
				for (int i = 0; i < cargo.getAmount(); ++i, ++index)
				{
					Resource.create(cargo.getResourceType(), getUnloadPosition(Radius + 2.0f + index / 10, index % 10 - 4.5f), Location.Exterior);
				}
			}
		}

		private Vector3 getUnloadPosition(float right, float forward)
		{
			Vector3 floor;
			PhysicsUtil.findFloor(getPosition() + getTransform().right * right + getTransform().forward * forward, out floor, TerrainMask);
			return floor;
		}

		public override string getName()
		{
			return StringList.get("colony_ship");
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		public override float getRadius()
		{
			return Radius;
		}
	}
}
