/*
 * The storage slots laid out on a storage module's floor, where carriers stack resources. Finds
 * the nearest slot with space, counts the slots with space, and reports how full it is.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace Planetbase
{
	public class ResourceStorage
	{
		private const float SlotSpacing = 1.5f;
		private const float SlotHeight = 2.0f;

		private List<StorageSlot> mSlots = new List<StorageSlot>();

		public ResourceStorage()
		{
		}

		/// Slots on a square grid, inside the walkway that runs along the module's wall.
		public ResourceStorage(Vector3 floorPosition, float radius)
		{
			float slotRadius = radius - SlotSpacing;
			for (float x = -slotRadius; x <= slotRadius; x += SlotSpacing)
			{
				for (float z = -slotRadius; z <= slotRadius; z += SlotSpacing)
				{
					if (x * x + z * z <= slotRadius * slotRadius)
					{
						mSlots.Add(new StorageSlot(floorPosition + new Vector3(x, 0.0f, z), SlotHeight));
					}
				}
			}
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
