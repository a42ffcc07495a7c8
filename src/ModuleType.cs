/*
 * Base of the module kinds: data set by each kind's constructor (flags, location, layout, sizes,
 * users, grid figures, interception chances, decay, components allowed inside, costs) and the
 * factory of its model, one prefab per size. Model and icon are found by the kind's class name,
 * which is also its save key; the display name is the string keyed by it. Power and water figures
 * are milli-units for size factor 1, negative for consumption; costs are for the smallest size.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Planetbase
{
	public abstract class ModuleType
	{
		public enum LayoutType
		{
			None,
			Circular,
			Cross
		}

		/// Cost multiplier of each size index; the size factor of the figures is (cost + 1) / 2.
		public static float[] BaseCosts = new float[] { 1.0f, 1.5f, 2.0f, 2.5f, 3.0f };

		protected Texture2D mIcon;
		protected int mFlags;
		protected bool mExterior;
		protected LayoutType mLayoutType = LayoutType.None;
		protected int mMinSize;
		protected int mMaxSize;
		protected int mDefaultSize;
		protected int mMaxUsers = 1;
		protected int mPowerGeneration;
		protected int mWaterGeneration;
		protected int mOxygenGeneration;
		protected int mPowerStorageCapacity;
		protected int mWaterStorageCapacity;
		protected float mRadioInterceptionChance;
		protected float mDisasterInterceptionChance;
		protected float mConditionDecayTime;
		protected Type[] mComponentTypeClasses; // resolved on first use: component types name module types too
		protected float mExteriorNavRadius;
		protected int mPrestige;
		protected int mMetalCost;
		protected int mBioplasticCost;

		private ComponentType[] mComponentTypes;

		protected ModuleType()
		{
			mIcon = ResourceList.loadTexture("Icons/Modules/" + GetType().Name);
		}

		/// Art is not shipped: a blank model gets a blank floor of the module's size, the collider that
		/// placement, selection and links test, and the module camera that the close camera looks through.
		public GameObject createModel(int sizeIndex)
		{
			GameObject model = UnityEngine.Object.Instantiate(ResourceUtil.loadPrefab("Prefabs/Modules/Prefab" + GetType().Name + sizeIndex));
			if (model.findTaggedObject("DomeFloor") == null)
			{
				GameObject floor = new GameObject("DomeFloor");
				floor.tag = "DomeFloor";
				floor.transform.SetParent(model.transform, false);
				BoxCollider collider = floor.AddComponent<BoxCollider>();
				float size = Module.ValidSizes[sizeIndex];
				collider.size = new Vector3(size, Module.FloorHeight, size);
				collider.center = new Vector3(0.0f, Module.FloorHeight * 0.5f, 0.0f);
				GameObject camera = new GameObject("ModuleCamera");
				camera.transform.SetParent(model.transform, false);
				camera.transform.localPosition = new Vector3(0.0f, size * 0.5f, -size);
				camera.transform.localRotation = Quaternion.LookRotation(-camera.transform.localPosition);
			}
			return model;
		}

		public string getName()
		{
			return StringList.get(GetType().Name);
		}

		public Texture2D getIcon()
		{
			return mIcon;
		}

		public bool hasFlag(int flag)
		{
			return (mFlags & flag) != 0;
		}

		public bool isExterior()
		{
			return mExterior;
		}

		public LayoutType getLayoutType()
		{
			return mLayoutType;
		}

		public int getMinSize()
		{
			return mMinSize;
		}

		public int getMaxSize()
		{
			return mMaxSize;
		}

		public int getDefaultSize()
		{
			return mDefaultSize;
		}

		public int getMaxUsers()
		{
			return mMaxUsers;
		}

		/// Solar power (flag 128) follows the planet's light, wind power (flag 64) its atmosphere:
		/// none gives nothing, low half, high all.
		public int getPowerGeneration(float sizeFactor, Planet.Quantity lightAmount, Planet.Quantity atmosphereDensity)
		{
			float factor = sizeFactor;
			if (hasFlag(128))
			{
				factor *= (int)lightAmount * 0.5f;
			}
			if (hasFlag(64))
			{
				factor *= (int)atmosphereDensity * 0.5f;
			}
			return Mathf.RoundToInt(mPowerGeneration * factor);
		}

		public int getWaterGeneration(float sizeFactor)
		{
			return Mathf.RoundToInt(mWaterGeneration * sizeFactor);
		}

		public int getOxygenGeneration(float sizeFactor)
		{
			return Mathf.RoundToInt(mOxygenGeneration * sizeFactor);
		}

		public int getPowerStorageCapacity(float sizeFactor)
		{
			return Mathf.RoundToInt(mPowerStorageCapacity * sizeFactor);
		}

		public int getWaterStorageCapacity(float sizeFactor)
		{
			return Mathf.RoundToInt(mWaterStorageCapacity * sizeFactor);
		}

		/// Chances grow with the size, by its cost multiplier.
		public float getRadioInterceptionChance(int sizeIndex)
		{
			return mRadioInterceptionChance * BaseCosts[sizeIndex];
		}

		public float getDisasterInterceptionChance(int sizeIndex)
		{
			return mDisasterInterceptionChance * BaseCosts[sizeIndex];
		}

		public float getConditionDecayTime(int sizeIndex)
		{
			return mConditionDecayTime;
		}

		/// Null when the module takes no components (it is not editable).
		public ComponentType[] getComponentTypes(int sizeIndex)
		{
			if (mComponentTypes == null && mComponentTypeClasses != null)
			{
				mComponentTypes = new ComponentType[mComponentTypeClasses.Length];
				for (int i = 0; i < mComponentTypeClasses.Length; i++)
				{
					mComponentTypes[i] = TypeList<ComponentType, ComponentTypeList>.find(mComponentTypeClasses[i].Name);
				}
			}
			return mComponentTypes;
		}

		public float getExteriorNavRadius()
		{
			return mExteriorNavRadius;
		}

		public int getPrestige()
		{
			return mPrestige;
		}

		/// A new bill on each call: callers change it in place.
		public ResourceAmounts calculateCost(int sizeIndex)
		{
			ResourceAmounts cost = new ResourceAmounts();
			cost.add(ResourceTypeList.MetalInstance, Mathf.RoundToInt(mMetalCost * BaseCosts[sizeIndex]));
			cost.add(ResourceTypeList.BioplasticInstance, Mathf.RoundToInt(mBioplasticCost * BaseCosts[sizeIndex]));
			return cost;
		}

		/// No module kind lays out spots for produced resources: components drop them in front.
		public List<Vector2> getResourcePositions(int sizeIndex)
		{
			return null;
		}

		/// None: no rule fetches a resource to repair with, so repairers go empty-handed.
		public ResourceType getRepairResource()
		{
			return null;
		}
	}
}
