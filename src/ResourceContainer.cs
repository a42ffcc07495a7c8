/*
 * The internal storage of a component: up to a capacity of embedded resource units, hidden at the
 * owner's position. Units are taken out to be used up by the owner or extracted by a character.
 */
using System.Collections.Generic;
using System.Xml;

namespace Planetbase
{
	public class ResourceContainer
	{
		/// <summary>
		/// The capacity stays 0 when the owner-only constructor is used, until deserialize sets it.
		/// </summary>
		private int mCapacity;
		private Selectable mOwner;
		private List<Resource> mResources = new List<Resource>();

		public ResourceContainer(int capacity, Selectable owner)
		{
			mCapacity = capacity;
			mOwner = owner;
		}

		public ResourceContainer(Selectable owner)
		{
			mOwner = owner;
		}

		/// <summary>
		/// Nothing checks the capacity here; callers test isSpaceAvailable first. setContainer
		/// hides the unit at the owner's position.
		/// </summary>
		public void add(Resource resource)
		{
			mResources.Add(resource);
			resource.setContainer(this, mOwner.getPosition());
		}

		public bool contains(ResourceType resourceType)
		{
			return findResource(resourceType) != null;
		}

		public bool contains(ResourceSubtype subtype)
		{
			return findResource(subtype) != null;
		}

		public Resource findResource(ResourceType resourceType)
		{
			foreach (Resource resource in mResources)
			{
				if (resource.getResourceType() == resourceType)
				{
					return resource;
				}
			}
			return null;
		}

		/// <summary>
		/// The first unit in insertion order with that subtype is returned.
		/// </summary>
		private Resource findResource(ResourceSubtype subtype)
		{
			foreach (Resource resource in mResources)
			{
				if (resource.getSubtype() == subtype)
				{
					return resource;
				}
			}
			return null;
		}

		// Takes one unit out and returns it, or null
		public Resource remove(ResourceType resourceType)
		{
			Resource resource = findResource(resourceType);
			if (resource != null)
			{
				remove(resource);
			}
			return resource;
		}

		public Resource remove(ResourceSubtype subtype)
		{
			Resource resource = findResource(subtype);
			if (resource != null)
			{
				remove(resource);
			}
			return resource;
		}

		/// <summary>
		/// setContainer(null, ...) shows the unit again, placed at the owner's position.
		/// </summary>
		public void remove(Resource resource)
		{
			mResources.Remove(resource);
			resource.setContainer(null, mOwner.getPosition());
		}

		// Takes one unit out for a character to carry, or null
		public Resource extract(ResourceType resourceType)
		{
			return remove(resourceType);
		}

		public void extract(Resource resource)
		{
			remove(resource);
		}

		public int getCountOf(ResourceType resourceType)
		{
			int count = 0;
			foreach (Resource resource in mResources)
			{
				if (resource.getResourceType() == resourceType)
				{
					count++;
				}
			}
			return count;
		}

		public int getResourceCount()
		{
			return mResources.Count;
		}

		/// <summary>
		/// The live list is returned, and changing it directly skips setContainer.
		/// </summary>
		public List<Resource> getResources()
		{
			return mResources;
		}

		public int getSpaceLeft()
		{
			return mCapacity - mResources.Count;
		}

		public bool isSpaceAvailable()
		{
			return mResources.Count < mCapacity;
		}

		/// <summary>
		/// For example, 3 units with a capacity of 4 give 0.75. A capacity of 0 gives NaN or
		/// infinity.
		/// </summary>
		public float getStorageRatio()
		{
			return (float)mResources.Count / mCapacity;
		}

		/// <summary>
		/// The loop ends only because Resource.destroy calls remove on its container, which takes
		/// each unit off this list.
		/// </summary>
		public void destroyResources()
		{
			while (mResources.Count > 0)
			{
				mResources[mResources.Count - 1].destroy();
			}
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			Serialization.serializeInt(node, "capacity", mCapacity);
			foreach (Resource resource in mResources)
			{
				// Embedded units are saved here; Resource.serializeAll skips any unit that has a
				// container.
				resource.serialize(node, "resource");
			}
		}

		public void deserialize(XmlNode node)
		{
			mCapacity = Serialization.deserializeInt(node["capacity"]);
			foreach (XmlNode child in node.ChildNodes)
			{
				// The capacity node is also a child, so only nodes named resource are loaded. add
				// moves each unit to the owner's position, replacing the position that was saved.
				if (child.Name == "resource")
				{
					add(Resource.create(child));
				}
			}
		}
	}
}
