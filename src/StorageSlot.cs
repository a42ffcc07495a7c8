/*
 * Keeps a vertical stack of resources at one position. Each added resource raises mHeight by its
 * type's height, starting from a 0.2 base, and the slot reports space while mHeight is below
 * mMaxHeight. Removal restacks the remaining resources from the base. The slot saves its position,
 * limit and resources, and on load rebuilds the stack through addResource.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class StorageSlot
	{
		private Vector3 mPosition;
		private float mHeight = 0.2f;
		private float mMaxHeight = 2.0f;
		private List<Resource> mResources;

		public StorageSlot(Vector3 position, float maxHeight)
		{
			mMaxHeight = maxHeight;
			mPosition = position;
		}

		public StorageSlot()
		{
		}

		/// <summary>
		/// Releases each resource from storage but leaves the list itself untouched.
		/// </summary>
		public void destroy()
		{
			if(mResources != null)
			{
				int resourceCount = mResources.Count;
				for(int i = 0; i < resourceCount; ++i)
				{
					mResources[i].removeFromStorage();
				}
			}
		}

		public void addResource(Resource resource)
		{
			if(mResources == null)
			{
				mResources = new List<Resource>();
			}
			mResources.Add(resource);
			resource.store(this);
			mHeight += resource.getResourceType().getSize().y;
		}

		/// <summary>
		/// Heights are rebuilt from scratch: remaining resources of heights 0.5 and 0.3 are placed
		/// 0.2 and 0.7 above the slot, and mHeight becomes 1.0.
		/// </summary>
		public void removeResource(Resource resource)
		{
			mResources.Remove(resource);

			// Update height and positions of all resources.
			float height = 0.2f;
			foreach(Resource remainingResource in mResources)
			{
				remainingResource.setPosition(mPosition + Vector3.up * height);
				height += remainingResource.getResourceType().getSize().y;
			}
			mHeight = height;
		}

		public Vector3 getPosition()
		{
			return mPosition;
		}

		public float getHeight()
		{
			return mHeight;
		}

		public float getMaxHeight()
		{
			return mMaxHeight;
		}

		/// <summary>
		/// Only the current height is checked, so the last resource can push the stack past the
		/// limit. With a limit of 2.0 and items 0.5 high, a fourth is still accepted at 1.7, giving
		/// 2.2.
		/// </summary>
		public bool isSpaceAvailable()
		{
			return mHeight < mMaxHeight;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = parent.createNode(name, null);
			node.serializeVector3("position", mPosition);
			node.serializeFloat("max-height", mMaxHeight);

			if(mResources != null)
			{
				foreach(Resource resource in mResources)
				{
					resource.serialize(node, "resource");
				}
			}
		}

		/// <summary>
		/// Expects a freshly built slot, since addResource adds each loaded resource's height on
		/// top of the current mHeight.
		/// </summary>
		public void deserialize(XmlNode node)
		{
			mPosition = node["position"].deserializeVector3();
			mMaxHeight = node["max-height"].deserializeFloat();
			foreach(XmlNode child in node.ChildNodes)
			{
				if(child.Name == "resource")
				{
					Resource resource = Resource.create(child);
					addResource(resource);
				}
			}
		}
	}
}
