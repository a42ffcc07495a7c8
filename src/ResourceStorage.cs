/*
 * The storage slots laid out on a storage module's floor, where carriers stack resources. Finds
 * the nearest slot with space, counts the slots with space, and reports how full it is.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class ResourceStorage
	{
		private List<StorageSlot> mSlots = new List<StorageSlot>();

		public ResourceStorage()
		{
		}

		public ResourceStorage(Vector3 floorPosition, float radius)
		{
			throw new NotImplementedException("building");
		}

		public StorageSlot findFreeSlot(Vector3 position)
		{
			StorageSlot choice = null;
			float minDistanceSqr = float.MaxValue;
			for (int i = 0; i < mSlots.Count; i++)
			{
				StorageSlot slot = mSlots[i];
				float distanceSqr = (slot.getPosition() - position).sqrMagnitude;
				if (slot.isSpaceAvailable() && distanceSqr < minDistanceSqr)
				{
					choice = slot;
					minDistanceSqr = distanceSqr;
				}
			}
			return choice;
		}

		public int getEmptySlotCount()
		{
			int count = 0;
			for (int i = 0; i < mSlots.Count; i++)
			{
				if (mSlots[i].isSpaceAvailable())
				{
					count++;
				}
			}
			return count;
		}

		/// The share of slots that are full.
		public float getSpaceRatio()
		{
			return 1.0f - (float)getEmptySlotCount() / mSlots.Count;
		}

		public void serialize(XmlNode parent, string name)
		{
			XmlNode node = Serialization.createNode(parent, name);
			for (int i = 0; i < mSlots.Count; i++)
			{
				mSlots[i].serialize(node, "storage-slot");
			}
		}

		public void deserialize(XmlNode node)
		{
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.Name == "storage-slot")
				{
					StorageSlot slot = new StorageSlot();
					slot.deserialize(child);
					mSlots.Add(slot);
				}
			}
		}

		public void destroy()
		{
			for (int i = 0; i < mSlots.Count; i++)
			{
				mSlots[i].destroy();
			}
		}
	}
}
