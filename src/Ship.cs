/*
 * A ship in the colony's sky or on its ground, and the registry of all of them. Each ship has a
 * root object (whose pose is the ship's), its own audio source and an id. Ships are updated
 * together; a ship that asks to be destroyed during the update goes once all have been updated. A
 * saved ship records its class name, id and pose, and is rebuilt by that class name.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public abstract class Ship : Selectable
	{
		private static List<Ship> mShips = new List<Ship>();
		private static List<Ship> mDeferredDestroyed = new List<Ship>();

		protected GameObject mObject;
		protected int mId;
		protected AudioSource mAudioSource;

		protected Ship()
		{
			mObject = new GameObject(GetType().Name);
			mAudioSource = mObject.AddComponent<AudioSource>();
			mId = IdGenerator.getInstance().generate();
			mDescriptionItems = new ListWrapper<DescriptionItem>();
			mShips.Add(this);
		}

		public static Ship find(int id)
		{
			foreach (Ship ship in mShips)
			{
				if (ship.mId == id)
				{
					return ship;
				}
			}
			return null;
		}

		public static Ship find(GameObject root)
		{
			foreach (Ship ship in mShips)
			{
				if (ship.mObject == root)
				{
					return ship;
				}
			}
			return null;
		}

		public static T getFirstOfType<T>() where T : Ship
		{
			foreach (Ship ship in mShips)
			{
				T typedShip = ship as T;
				if (typedShip != null)
				{
					return typedShip;
				}
			}
			return null;
		}

		public static void updateAll(float timeStep, int frameIndex)
		{
			for (int i = 0; i < mShips.Count; i++)
			{
				mShips[i].update(timeStep);
			}

			foreach (Ship ship in mDeferredDestroyed)
			{
				ship.destroy();
			}
			mDeferredDestroyed.Clear();
		}

		public static void serializeAll(XmlNode rootNode, string name)
		{
			XmlNode node = Serialization.createNode(rootNode, name);
			foreach (Ship ship in mShips)
			{
				ship.serialize(node, "ship");
			}
		}

		public static void deserializeAll(XmlNode node)
		{
			foreach (XmlNode shipNode in node.ChildNodes)
			{
				string typeName = Serialization.deserializeType(shipNode);
				if (typeName == typeof(ColonyShip).Name)
				{
					new ColonyShip().deserialize(shipNode);
				}
				else
				{
					LandingShip.create(typeName, shipNode);
				}
			}
		}

		public static void destroyAll()
		{
			foreach (Ship ship in mShips)
			{
				ship.end();
			}
			mShips.Clear();
			mDeferredDestroyed.Clear();
		}

		// A ship at rest has nothing to update; the ships that move override this.
		public virtual void update(float timeStep)
		{
		}

		protected void destroyDeferred()
		{
			if (!mDeferredDestroyed.Contains(this))
			{
				mDeferredDestroyed.Add(this);
			}
		}

		public override void destroy()
		{
			base.destroy();
			mShips.Remove(this);
			end();
		}

		protected virtual void end()
		{
			Object.Destroy(mObject);
		}

		protected virtual void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, GetType().Name);
			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeVector3(node, "position", mObject.transform.position);
			Serialization.serializeQuaternion(node, "orientation", mObject.transform.rotation);
		}

		protected virtual void deserialize(XmlNode node)
		{
			mId = Serialization.deserializeId(node["id"]);
			mObject.transform.position = Serialization.deserializeVector3(node["position"]);
			mObject.transform.rotation = Serialization.deserializeQuaternion(node["orientation"]);
		}

		public Vector3 getDirection()
		{
			return mObject.transform.forward;
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public override float getHeight()
		{
			return getRadius();
		}

		public override Location getLocation()
		{
			return Location.Exterior;
		}

		public override int getId()
		{
			return mId;
		}

		public override Texture2D getIcon()
		{
			return ResourceList.StaticIcons.LandingPermissions;
		}
	}
}
