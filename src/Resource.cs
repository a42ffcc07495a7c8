/*
 * One physical unit of a resource type in the world: lying loose, carried, stored in a storage
 * slot or embedded in a component's container, and perhaps marked for trade with a merchant ship.
 * The static registry finds units for the AI, totals the colony's stock (with the pooled amounts
 * of immaterial kinds) and runs, saves and clears them all.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class Resource : Selectable
	{
		public enum State
		{
			Idle,
			Loaded,
			Stored,
			Busy
		}

		// Resource type flags tested through hasFlag
		public static class Flag
		{
			// Held at the consumer's hand (anchor point) rather than set down at the component
			public const int AnchorPoint = 4;
		}

		// Terrain (8), interior floors (12) and exterior floors (22)
		private const int FloorMask = (1 << 8) | (1 << 12) | (1 << 22);
		private const int NoTrader = -1;

		private static List<Resource> mResources = new List<Resource>();
		private static Dictionary<GameObject, Resource> mResourceDictionary = new Dictionary<GameObject, Resource>();
		private static ResourceAmounts mInmaterialResources = new ResourceAmounts();

		private int mId;
		private ResourceType mResourceType;
		private ResourceSubtype mSubtype;
		private State mState = State.Idle;
		private Location mLocation;
		private GameObject mObject;
		private GameObject mModel;
		private ResourceContainer mContainer;
		private StorageSlot mStorageSlot;
		private int mTraderId = NoTrader;
		private Character mCarrier;

		private Resource(ResourceType resourceType, ResourceSubtype subtype, Vector3 position, Location location)
		{
			mDescriptionItems = new ListWrapper<DescriptionItem>();
			mId = Singleton<IdGenerator>.getInstance().generate();
			mResourceType = resourceType;
			mSubtype = subtype;
			mLocation = location;

			mObject = new GameObject();
			mObject.name = "Resource (" + resourceType.GetType().Name + ")";
			mModel = Object.Instantiate(resourceType.getModel());
			mModel.transform.SetParent(mObject.transform, false);
			// Layer 10, which the selection ray and the floor probes under piles look at
			mModel.setLayerRecursive(10);
			// Art is not shipped: a blank model gets a box of the resource's size, which the selection ray hits
			if (mModel.GetComponentInChildren<Collider>() == null)
			{
				BoxCollider collider = mModel.AddComponent<BoxCollider>();
				collider.size = resourceType.getSize();
				collider.center = Vector3.up * resourceType.getSize().y * 0.5f;
			}
			mObject.transform.position = position;

			mResources.Add(this);
			mResourceDictionary.Add(mObject, this);
		}

		#region Static methods
		public static Resource create(ResourceType resourceType, Vector3 position, Location location)
		{
			return new Resource(resourceType, ResourceSubtype.Generic, position, location);
		}

		public static Resource create(ResourceType resourceType, ResourceSubtype subtype, Vector3 position, Location location)
		{
			return new Resource(resourceType, subtype, position, location);
		}

		public static Resource create(XmlNode node)
		{
			Resource resource = new Resource(TypeList<ResourceType, ResourceTypeList>.find(Serialization.deserializeType(node)), (ResourceSubtype)Serialization.deserializeInt(node["subtype"]), Serialization.deserializeVector3(node["position"]), (Location)Serialization.deserializeInt(node["location"]));
			resource.mId = Serialization.deserializeId(node["id"]);
			resource.mState = (State)Serialization.deserializeInt(node["state"]);
			resource.mTraderId = Serialization.deserializeInt(node["trader-id"]);
			resource.setRotation(Serialization.deserializeQuaternion(node["orientation"]));
			return resource;
		}

		public static Resource find(int id)
		{
			return mResources.Find(resource => resource.mId == id);
		}

		public static Resource find(GameObject gameObject)
		{
			Resource resource;
			mResourceDictionary.TryGetValue(gameObject, out resource);
			return resource;
		}

		// The nearest other unit, or null
		public static Resource findNearest(Vector3 position, Resource exclude)
		{
			return findNearest(position, resource => resource != exclude);
		}

		// The nearest unit passing the test, or null
		private static Resource findNearest(Vector3 position, System.Predicate<Resource> test)
		{
			Resource nearestResource = null;
			float nearestSqrDistance = float.MaxValue;
			foreach (Resource resource in mResources)
			{
				float sqrDistance = (resource.getPosition() - position).sqrMagnitude;
				if (sqrDistance < nearestSqrDistance && test(resource))
				{
					nearestSqrDistance = sqrDistance;
					nearestResource = resource;
				}
			}
			return nearestResource;
		}

		// The nearest loose, untraded unit that nobody is fetching yet
		public static Resource findStorable(Character character)
		{
			return findNearest(character.getPosition(), resource => resource.mState == State.Idle && !resource.isTraded() && !resource.anyTargeters());
		}

		// The nearest unit marked for trade, lying or stored, that nobody is fetching yet
		public static Resource findTraded(Character character)
		{
			return findNearest(character.getPosition(), resource => resource.isTraded() && (resource.mState == State.Idle || resource.mState == State.Stored) && !resource.isEmbedded() && !resource.anyTargeters());
		}

		// The nearest unit of the type, lying or stored, not traded and that nobody is fetching yet
		public static Resource findFree(Character character, ResourceType resourceType)
		{
			return findNearest(character.getPosition(), resource => resource.mResourceType == resourceType && (resource.mState == State.Idle || resource.mState == State.Stored) && !resource.isTraded() && !resource.anyTargeters());
		}

		// Marks one free unit of the type, lying or stored, as sold to the trader
		public static bool markForTrading(ResourceType resourceType, int traderId)
		{
			foreach (Resource resource in mResources)
			{
				if (resource.mResourceType == resourceType && !resource.isTraded() && (resource.mState == State.Idle || resource.mState == State.Stored) && !resource.isEmbedded())
				{
					resource.mTraderId = traderId;
					return true;
				}
			}
			return false;
		}

		// Frees one unit of the type marked for the trader
		public static void unmarkForTrading(int traderId, ResourceType resourceType)
		{
			foreach (Resource resource in mResources)
			{
				if (resource.mResourceType == resourceType && resource.mTraderId == traderId)
				{
					resource.mTraderId = NoTrader;
					return;
				}
			}
		}

		public static void addInmaterialResource(ResourceAmount resourceAmount)
		{
			mInmaterialResources.add(resourceAmount);
		}

		public static void removeInmaterialResource(ResourceAmount resourceAmount)
		{
			mInmaterialResources.remove(resourceAmount.getResourceType(), resourceAmount.getAmount());
		}

		// The colony's stock: every unit not sold to a trader, plus the immaterial pool
		public static ResourceAmounts getTotalAmounts()
		{
			ResourceAmounts totalAmounts = mInmaterialResources.clone();
			foreach (Resource resource in mResources)
			{
				if (!resource.isTraded())
				{
					totalAmounts.add(resource.mResourceType, 1);
				}
			}
			return totalAmounts;
		}

		// The index in the list of the type the colony has most of (0 for an empty list)
		public static int getHighestCountResourceIndex(List<ResourceType> resourceTypes)
		{
			ResourceAmounts totalAmounts = getTotalAmounts();
			int highestIndex = 0;
			for (int i = 1; i < resourceTypes.Count; ++i)
			{
				if (totalAmounts.getAmount(resourceTypes[i]) > totalAmounts.getAmount(resourceTypes[highestIndex]))
				{
					highestIndex = i;
				}
			}
			return highestIndex;
		}

		// Relabels the units lying within the area (a corridor floor)
		public static void setResourcesLocation(Collider area, Location location)
		{
			foreach (Resource resource in mResources)
			{
				if (area.bounds.Contains(resource.getPosition()))
				{
					resource.mLocation = location;
				}
			}
		}

		// Relabels the units lying within the flat radius of the centre (a dome)
		public static void setResourcesLocation(Vector3 center, float radius, Location location)
		{
			foreach (Resource resource in mResources)
			{
				Vector3 offset = resource.getPosition() - center;
				offset.y = 0.0f;
				if (offset.magnitude < radius)
				{
					resource.mLocation = location;
				}
			}
		}

		// A carried unit is where its carrier is, inside or outside
		public static void updateAll(float timeStep, int frameIndex)
		{
			foreach (Resource resource in mResources)
			{
				if (resource.mCarrier != null)
				{
					resource.mLocation = resource.mCarrier.getLocation();
				}
			}
		}

		// Stored, embedded and delivered (busy) units are saved by their slot, container or buildable
		public static void serializeAll(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			mInmaterialResources.serialize(node, "inmaterial-resources");
			foreach (Resource resource in mResources)
			{
				if (resource.mStorageSlot == null && resource.mContainer == null && resource.mState != State.Busy)
				{
					resource.serialize(node, "resource");
				}
			}
		}

		public static void deserializeAll(XmlNode node)
		{
			mInmaterialResources.deserialize(node["inmaterial-resources"]);
			foreach (XmlNode child in node.SelectNodes("resource"))
			{
				create(child);
			}
		}

		public static void destroyAll()
		{
			while (mResources.Count > 0)
			{
				mResources[mResources.Count - 1].destroy();
			}
			mInmaterialResources = new ResourceAmounts();
		}
		#endregion

		#region Selectable
		public override string getName()
		{
			return mResourceType.getName();
		}

		public override Texture2D getIcon()
		{
			return mResourceType.getIcon();
		}

		public override GameObject getGameObject()
		{
			return mObject;
		}

		public override GameObject getSelectionModel()
		{
			return mModel;
		}

		public override Vector3 getPosition()
		{
			return mObject.transform.position;
		}

		public override float getHeight()
		{
			return mResourceType.getSize().y;
		}

		public override float getRadius()
		{
			return mResourceType.getSize().x * 0.5f;
		}

		public override Location getLocation()
		{
			return mLocation;
		}

		public override int getId()
		{
			return mId;
		}

		public override bool isDestroyed()
		{
			return mObject == null;
		}

		public override void destroy()
		{
			base.destroy();
			if (mContainer != null)
			{
				mContainer.remove(this);
			}
			if (mStorageSlot != null)
			{
				mStorageSlot.removeResource(this);
			}
			mResources.Remove(this);
			mResourceDictionary.Remove(mObject);
			Object.Destroy(mObject);
			mObject = null;
			mModel = null;
		}
		#endregion

		public ResourceType getResourceType()
		{
			return mResourceType;
		}

		public ResourceSubtype getSubtype()
		{
			return mSubtype;
		}

		public bool hasFlag(int flag)
		{
			return mResourceType.hasFlag(flag);
		}

		public State getState()
		{
			return mState;
		}

		public void setState(State state)
		{
			mState = state;
		}

		// The character holding it, or null
		public void setCarrier(Character carrier)
		{
			mCarrier = carrier;
		}

		public bool isTraded()
		{
			return mTraderId != NoTrader;
		}

		public int getTraderId()
		{
			return mTraderId;
		}

		public bool isEmbedded()
		{
			return mContainer != null;
		}

		public ResourceContainer getContainer()
		{
			return mContainer;
		}

		// Called by the container that takes it in (null when taken out): hidden at the owner while in
		public void setContainer(ResourceContainer container, Vector3 position)
		{
			detach();
			mContainer = container;
			setPosition(position);
			mObject.SetActive(container == null);
		}

		public void setPosition(Vector3 position)
		{
			mObject.transform.position = position;
		}

		public void setRotation(Quaternion rotation)
		{
			mObject.transform.rotation = rotation;
		}

		// Frees it from the hand (or whatever holds it), keeping it where it is
		public void detach()
		{
			mObject.transform.parent = null;
		}

		// Takes it out of the hand and sets it out at the place given
		public void unpack(Vector3 position, Quaternion rotation)
		{
			detach();
			setPosition(position);
			setRotation(rotation);
		}

		// Sets it down on the floor below it in that state
		public void drop(State state = State.Idle)
		{
			detach();
			Vector3 floor;
			if (PhysicsUtil.findFloor(getPosition(), out floor, FloorMask))
			{
				setPosition(floor);
			}
			mState = state;
		}

		// Put on top of the slot's stack
		public void store(StorageSlot slot)
		{
			detach();
			mStorageSlot = slot;
			setPosition(slot.getPosition() + Vector3.up * slot.getHeight());
			mState = State.Stored;
		}

		// The slot forgets it (the slot itself calls this); it stays where it is
		public void removeFromStorage()
		{
			mStorageSlot = null;
			mState = State.Idle;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name, mResourceType.GetType().Name);
			Serialization.serializeInt(node, "id", mId);
			Serialization.serializeInt(node, "subtype", (int)mSubtype);
			Serialization.serializeInt(node, "state", (int)mState);
			Serialization.serializeInt(node, "location", (int)mLocation);
			Serialization.serializeInt(node, "trader-id", mTraderId);
			Serialization.serializeVector3(node, "position", getPosition());
			Serialization.serializeQuaternion(node, "orientation", mObject.transform.rotation);
		}
	}
}
